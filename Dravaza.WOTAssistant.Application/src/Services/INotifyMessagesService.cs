/*
 * Declares an event-based contract for fetching notify messages for a data server cluster.
 * GetNotifyMessages returns void, so callers attach to the completed, failed and cancelled events
 * before calling it.
 */
using System;
using Caliburn.Micro;
using Tequila.Phone.Reactive.Extensions;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Application.Messages;
using System.Observable.Extension;

namespace Dravaza.WOTAssistant.Application.Services
{
    /// <summary>
    /// Implementers also receive NotifyServiceIsBusyMessage through the Caliburn.Micro event
    /// aggregator.
    /// </summary>
    public interface INotifyMessagesService : IHandle<NotifyServiceIsBusyMessage>
    {
        event EventHandler<EventArgs<NotifyMessages>> GetNotifyMessagesCompleted;
        event EventHandler<ServiceErrorEventArgs> GetNotifyMessagesFailed;
        event EventHandler<EventArgs> GetNotifyMessagesCancelled;

        void GetNotifyMessages(DataServerClusterType cluster);

        void ShowAllNotifyMessages(bool continueSession);
    }
}
