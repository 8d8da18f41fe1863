// Stand-in for Silverlight's System.Windows.Application and the message box of System.Windows: the
// application object the phone starts, its resources loaded from the embedded App.xaml, and its startup,
// exit and unhandled-exception events, which the phone host raises through the Raise... methods.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using System.Xml.Linq;

namespace System.Windows
{
    public class Application
    {
        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        public Application()
        {
            Current = this;
            Resources = new Dictionary<string, object>();
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }

        public object RootVisual { get; set; }

        public IDictionary<string, object> Resources { get; private set; }

        public SilverlightHost Host { get; private set; }

        public event EventHandler<StartupEventArgs> Startup;

        public event EventHandler Exit;

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>
        /// Loads the embedded XAML file named by the locator (e.g. App.xaml) from the component's assembly
        /// and creates each resource of its Application.Resources whose XML namespace is
        /// clr-namespace:NS[;assembly=ASM], by its parameterless constructor, under its x:Key.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Assembly assembly = component.GetType().Assembly;
            string fileName = Path.GetFileName(resourceLocator.OriginalString);
            string resourceName = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(fileName, StringComparison.OrdinalIgnoreCase));
            if (resourceName == null)
            {
                throw new InvalidOperationException("No embedded resource " + fileName + " in " + assembly.GetName().Name);
            }

            XDocument document;
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                document = XDocument.Load(stream);
            }

            var application = (Application)component;
            XElement resources = document.Root.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith(".Resources"));
            if (resources == null)
            {
                return;
            }

            foreach (XElement element in resources.Elements())
            {
                string xmlNamespace = element.Name.NamespaceName;
                if (!xmlNamespace.StartsWith("clr-namespace:"))
                {
                    continue;
                }

                string[] parts = xmlNamespace.Substring("clr-namespace:".Length).Split(';');
                Assembly typeAssembly = assembly;
                if (parts.Length > 1 && parts[1].StartsWith("assembly="))
                {
                    typeAssembly = Assembly.Load(parts[1].Substring("assembly=".Length));
                }

                Type type = typeAssembly.GetType(parts[0] + "." + element.Name.LocalName, true);
                application.Resources[(string)element.Attribute(XamlNamespace + "Key")] = Activator.CreateInstance(type);
            }
        }

        /// <summary>Raises Startup (the phone host calls it once the application object exists).</summary>
        public void RaiseStartup()
        {
            EventHandler<StartupEventArgs> handler = Startup;
            if (handler != null)
            {
                handler(this, new StartupEventArgs());
            }
        }

        /// <summary>Raises Exit (the phone host calls it when the application closes).</summary>
        public void RaiseExit()
        {
            EventHandler handler = Exit;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs the action; an exception it throws goes to UnhandledException, and one left unhandled
        /// is thrown on, as it ends the app on the phone.
        /// </summary>
        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Application application = Current;
                if (application == null || !application.RaiseUnhandledException(e))
                {
                    throw;
                }
            }
        }

        /// <summary>Raises UnhandledException; true when a handler marked the exception handled.</summary>
        public bool RaiseUnhandledException(Exception exception)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(exception, false);
            EventHandler<ApplicationUnhandledExceptionEventArgs> handler = UnhandledException;
            if (handler != null)
            {
                handler(this, args);
            }

            return args.Handled;
        }
    }

    public sealed class StartupEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; set; }

        public bool Handled { get; set; }
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    /// <summary>The modal message box: printed to standard output, answered OK at once.</summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine(string.IsNullOrEmpty(caption) ? "[MessageBox] {1}" : "[MessageBox] {0}: {1}", caption, messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
        public SilverlightHost()
        {
            Settings = new Settings();
        }

        public Settings Settings { get; private set; }
    }

    public sealed class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}
