/*
 * Shows each NotificationMessage published on the event aggregator as a modal message box with a
 * single OK button. It subscribes in its constructor, so the instance listens from the moment it
 * is created.
 */
using System.Windows;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Core.Messaging;

namespace Dravaza.WOTAssistant.Application.Infrastructure
{
    public class NotificationManager : INotificationManager, IHandle<NotificationMessage>
    {
        public NotificationManager(IEventAggregator eventAggregator)
        {
            eventAggregator.Subscribe(this);
        }

        public void Handle(NotificationMessage message)
        {
            // A null or whitespace-only caption becomes an empty title.
            MessageBox.Show(message.Text, string.IsNullOrWhiteSpace(message.Caption) ? string.Empty : message.Caption, MessageBoxButton.OK);
        }
    }
}
