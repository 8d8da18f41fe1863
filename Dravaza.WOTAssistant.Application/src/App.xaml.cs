/*
 * Sets up the application object: the constructor loads the XAML-declared resources and then
 * replaces the default brushes with those in ThemeResources.xaml. Two public static flags hold
 * activation state.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Windows.Resources;

namespace Dravaza.WOTAssistant.Application
{
    public partial class App : System.Windows.Application
    {
        public App()
        {
            this.InitializeComponent();
            // This runs after InitializeComponent, so App.xaml's resources are already loaded. The
            // URI is a relative component path into this assembly's Resources folder.
            ResourcesUtility.OverrideDefaultBrushes(new Uri("/Dravaza.WOTAssistant.Application;component/Resources/ThemeResources.xaml", UriKind.Relative));
        }

        /// <summary>
        /// Calls to this method only take effect in builds that define DEBUG. Even then it turns on
        /// the frame-rate counter and grid overlay only while a debugger is attached.
        /// </summary>
        [Conditional("DEBUG")]
        private static void EnableDiagnostics()
        {
            if (!Debugger.IsAttached)
            {
                return;
            }
            Current.Host.Settings.EnableFrameRateCounter = true;
            MetroGridHelper.IsVisible = true;
        }

        #region Implements

        public static bool IsFromDormantState;
        public static bool IsReactivated;

        #endregion
    }
}
