/*
 * An abstract base for event handlers that need user-facing output. ShowMessageBox displays a
 * message box with an OK button on the UI thread.
 */
using System.Windows;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Core.Messaging;

namespace Dravaza.WOTAssistant.Application.EventHandlers
{
    public abstract class UIEventHandler : IEventHandler
    {
        protected void ShowMessageBox(string caption, string text, NotificationType type = NotificationType.Info)
        {
            // Caliburn.Micro's Execute.OnUIThread moves the call onto the UI thread, so handlers
            // running elsewhere can still show the box. A blank caption becomes an empty string.
            Execute.OnUIThread(() =>
                                   {
                                       MessageBox.Show(
                                           text,
                                           string.IsNullOrWhiteSpace(caption) ? string.Empty : caption,
                                           MessageBoxButton.OK);
                                   });
        }
    }
}
