/*
 * Fetches notices for a server cluster from the remote data server, numbers them and stores them
 * per cluster in isolated storage, then hands them to the UI one page at a time through the event
 * aggregator. A request goes out with the cluster's saved last id. The completion event arrives
 * through an observable built in the constructor. Its handler stores the notices, records the new
 * last id and then always tries to show the next page. Showing depends on the shared session's
 * IsNotFinished flag: the success path and a NotifyServiceIsBusyMessage set it, and each show
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Linq.Expressions;
using Caliburn.Micro;
using Tequila.Phone.Infrastructure.Logging;
using Dravaza.WOTAssistant.Application.Messages;
using Dravaza.WOTAssistant.Application.Models;
using Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage;
using Dravaza.WOTAssistant.Domain;
using Tequila.Phone.Extensions;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;
using Microsoft.Phone.Reactive;
using System.IO.IsolatedStorage;
using System.IO.IsolatedStorage.Extensions;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;

namespace Dravaza.WOTAssistant.Application.Services.Impl
{
    public class NotifyMessagesService : ServiceBase, INotifyMessagesService, IHandle<NotifyServiceIsBusyMessage>
    {
        #region Fields
        private readonly IDataServer _dataServer;
        private readonly ILogger _logger;
        private readonly IEventAggregator _eventAggregator;
        private readonly IIsolatedStorageRepositoryFactory _storageRepositoryFactory;
        /// <summary>
        /// Shared session holding the queued pages and the flag that lets the next show go ahead;
        /// it lives across calls and is changed by both the response path and Handle.
        /// </summary>
        private readonly ShowNotifyMessageSession _showNotifyMessageSession;
        
        /// <summary>
        /// Cluster of the most recent GetNotifyMessages call; ShowMessages reads stored notices
        /// only for this cluster, while the response path uses the cluster carried in the request
        /// itself.
        /// </summary>
        private DataServerClusterType _currentCluster;

        /// <summary>
        /// Kept so Dispose can detach from the server's completion event.
        /// </summary>
        private IDisposable _getNotifyMessagesSubscription;
        #endregion
        
        #region Ctor

        public NotifyMessagesService(
            ILoggerFactory factory, 
            IDataServer dataServer, 
            IEventAggregator eventAggregator,
            IIsolatedStorageRepositoryFactory storageRepositoryFactory,
            ShowNotifyMessageSession showNotifyMessageSession)
        {
            if (dataServer == null) throw new ArgumentNullException("dataServer");
            if (eventAggregator == null) throw new ArgumentNullException("eventAggregator");
            if (storageRepositoryFactory == null) throw new ArgumentNullException("storageRepositoryFactory");
            if (showNotifyMessageSession == null) throw new ArgumentNullException("showNotifyMessageSession");
            // The logger factory may be null, in which case a default factory is used; every other
            // dependency is required.
            _logger = (factory ?? new DefaultLoggerFactory()).Get(GetType());

            _dataServer = dataServer;

            _eventAggregator = eventAggregator;
            // Subscribing here is what routes NotifyServiceIsBusyMessage to Handle.
            _eventAggregator.Subscribe(this);

            _storageRepositoryFactory = storageRepositoryFactory;
            _showNotifyMessageSession = showNotifyMessageSession;

            // Turns the data server's GetNotifyMessagesCompleted event into an observable, so each
            // completed request reaches ProcessGetNotifyMessagesResponse.
            var onGetNotifyMessagesCompleted = CreateObservableFromEvent<NotifyMessageRequest, OperationResponse<NotifyMessages>>(
                _dataServer, "GetNotifyMessagesCompleted");

            _getNotifyMessagesSubscription = onGetNotifyMessagesCompleted.Subscribe(data =>
            {
                ProcessGetNotifyMessagesResponse(data.EventArgs);
            }, ex =>
            {
                // An error raised by the observable itself is reported through the same failed
                // event as a failed request.
                OnServiceOperationFailed(GetNotifyMessagesFailed, ex);
            },
            () =>{});

        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Builds the settings key for a cluster's last notice id, for example Ru gives
        /// "last_message_ru_id". Any other cluster value throws, and GetNotifyMessages does not
        /// catch that exception.
        /// </summary>
        private static string GetKeyByCluster(DataServerClusterType clusterType)
        {
            switch (clusterType)
            {
                    case DataServerClusterType.Eu:
                        return string.Format("last_message_{0}_id", "eu");
                    case DataServerClusterType.Ru:
                        return string.Format("last_message_{0}_id", "ru");
                    case DataServerClusterType.Us:
                        return string.Format("last_message_{0}_id", "us");
                default:
                    throw new ArgumentOutOfRangeException("clusterType");
            }
        }

        private void ProcessGetNotifyMessagesResponse(AsyncOperationCompletedEventArgs<NotifyMessageRequest, OperationResponse<NotifyMessages>> eventArgs)
        {
            try
            {
                ProcessResponse(eventArgs, (req, resp) =>
                                               {
                                                   // Subscribers get the response data before ids are
                                                   // assigned and before the notices are saved.
                                                   OnServiceOperationSuccess(GetNotifyMessagesCompleted, resp.Data);
                                                   
                                                   var messages = resp.Data.Messages;
                                                   // Numbers the new notices after the cluster's saved
                                                   // id; for example, saved id 10 and three notices
                                                   // give ids 11, 12 and 13.
                                                   messages = SetMessagesIds(messages, GetLastMessagesId(req.Cluster));

                                                   // Storage and the saved id are only touched when the
                                                   // server returned notices, so an empty or missing list
                                                   // keeps the previous last id.
                                                   if (resp.Data.Messages != null && resp.Data.Messages.ToList().Count != 0)
                                                   {
                                                       using (var repository = CreateRepository())
                                                       {
                                                           repository.SaveRange(messages);
                                                       }
                                                       string key = GetKeyByCluster(req.Cluster);
                                                       // The stored last id is the response's FromId, not
                                                       // the highest id assigned above, and the next
                                                       // request for this cluster sends this value.
                                                       IsolatedStorageSettings.ApplicationSettings.SaveOrUpdateValue(key, resp.Data.FromId);
                                                   }

                                                   // Re-arms the session so the ShowMessages call in
                                                   // the finally block shows a page.
                                                   _showNotifyMessageSession.IsNotFinished = true;
                                               }, (req, resp) =>
                                               {
                                                   // Copying the handler first means a subscriber that
                                                   // detaches at this moment cannot lead to a call on
                                                   // null.
                                                   var handler = GetNotifyMessagesCancelled;
                                                   if (handler != null)
                                                       handler(this, EventArgs.Empty);
                                               }, (req, resp, ex) =>
                                               {
                                                   OnServiceOperationFailed(GetNotifyMessagesFailed, ex);
                                               });
            }
            catch (Exception ex)
            {
                // Any exception from processing, including a storage error, is logged and reported
                // as a failure instead of leaving the event handler.
                _logger.Write(Level.Error, ex);
                OnServiceOperationFailed(GetNotifyMessagesFailed, ex);
            }
            finally
            {
                // Runs on every outcome, so notices already stored from earlier responses can
                // still be shown, but only while the session flag is set.
                ShowMessages();
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Nulling the subscription makes a repeated Dispose skip it.
            if (disposing && _getNotifyMessagesSubscription != null)
            {
                _getNotifyMessagesSubscription.Dispose();
                _getNotifyMessagesSubscription = null;
            }
            base.Dispose(disposing);
        }

        #region Public Events
        public event EventHandler<EventArgs<NotifyMessages>> GetNotifyMessagesCompleted;
        public event EventHandler<ServiceErrorEventArgs> GetNotifyMessagesFailed;
        public event EventHandler<EventArgs> GetNotifyMessagesCancelled;
        #endregion

        /// <summary>
        /// Sends an asynchronous request for notices newer than the cluster's saved id; the result
        /// arrives later through the completion event, not as a return value.
        /// </summary>
        public void GetNotifyMessages(DataServerClusterType cluster)
        {
            try
            {
                _currentCluster = cluster;
                var lastMessageId = GetLastMessagesId(_currentCluster);

                _dataServer.GetNotifyMessagesAsync(new NotifyMessageRequest(_currentCluster, lastMessageId));
            }
            catch (DataServerInteractivityException ex)
            {
                // Only interactivity errors are caught here; others, such as an unknown cluster
                // from GetKeyByCluster, reach the caller.
                _logger.Write(Level.Error, ex);
                OnServiceOperationFailed(GetNotifyMessagesFailed, ex);
            }
        }

        public void ShowAllNotifyMessages(bool continueSession)
        {
            ShowMessages();
        }

        /// <summary>
        /// Shows at most one page per call: it moves the current cluster's unshown stored notices
        /// into the session queue, then publishes the first queued page not marked shown and drops
        /// it from the queue.
        /// </summary>
        private void ShowMessages()
        {
            if (_showNotifyMessageSession.IsNotFinished)
            {
                // Clearing the flag first means later calls do nothing until a response or a busy
                // message sets it again.
                _showNotifyMessageSession.IsNotFinished = false;

                if (_showNotifyMessageSession.NotifyMessages == null)
                {
                    _showNotifyMessageSession.NotifyMessages = new List<NotifyMessage>();
                }

                using (var repository = CreateRepository())
                {
                    var storageNotifyMessages = repository.Where(notifyMessage =>
                        !notifyMessage.IsShown && notifyMessage.Cluster == _currentCluster).ToList();

                    if (storageNotifyMessages.Count != 0)
                    {
                        // Removing the notices from storage as they are queued keeps later calls
                        // from queuing the same notice twice.
                        repository.Remove(storageNotifyMessages);

                        // The parsing method builds a List, so the cast succeeds, and the split
                        // pages are appended in order.
                        storageNotifyMessages = ParseNotifyMessagesToDisplayedFormat(storageNotifyMessages) as List<NotifyMessage>;
                        if(storageNotifyMessages!=null)
                            _showNotifyMessageSession.NotifyMessages.AddRange(storageNotifyMessages);
                    }
                }
                if (_showNotifyMessageSession.NotifyMessages.Count() != 0)
                {
                    // Pages are published in queue order, so the pages of a split notice come
                    // before its final part.
                    var notifyMessage = _showNotifyMessageSession.NotifyMessages.Where(nm => !nm.IsShown).FirstOrDefault();

                    _eventAggregator.Publish(new GetNotifyMessageCompletedMessage() { NotifyMessage = notifyMessage });

                    _showNotifyMessageSession.NotifyMessages.Remove(notifyMessage);
                }
            }
        }

        /// <summary>
        /// Assigns consecutive ids starting one above startId, changing the notices in place and
        /// returning the same sequence; a null sequence is returned as it is.
        /// </summary>
        private static IEnumerable<NotifyMessage> SetMessagesIds(IEnumerable<NotifyMessage> messages, long startId)
        {
            if (messages != null)
            {
                startId++;
                foreach (var message in messages)
                {
                    message.Id = startId++;
                }
            }
            return messages;
        }

        private IIsolatedStorageRepository<NotifyMessage> CreateRepository()
        {
            return _storageRepositoryFactory.CreateRepository<NotifyMessage, NotifyMessageEqualityComparer>();
        }

        /// <summary>
        /// Reads the cluster's saved last id from application settings under the key built by
        /// GetKeyByCluster.
        /// </summary>
        private static long GetLastMessagesId(DataServerClusterType clusterType)
        {
            string key = GetKeyByCluster(clusterType);
            return IsolatedStorageSettings.ApplicationSettings.GetValueIfExists<long>(key);
        }

        /// <summary>
        /// Prepares notices for display. Titles and button titles are cut to 256 characters. Any
        /// body over 255 characters is split into pages of at most 255 characters each, with "..."
        /// marking where a page continues.
        /// </summary>
        private IEnumerable<NotifyMessage> ParseNotifyMessagesToDisplayedFormat(IEnumerable<NotifyMessage> messages)
        {
            List<NotifyMessage> parsedMessages = new List<NotifyMessage>();

            foreach (var message in messages)
            {
                if (!string.IsNullOrEmpty(message.ActionButtonTitle) && message.ActionButtonTitle.Length > 256)
                {
                    message.ActionButtonTitle = message.ActionButtonTitle.Substring(0, 256);
                }
                if (!string.IsNullOrEmpty(message.Title) && message.Title.Length > 256)
                {
                    message.Title = message.Title.Substring(0, 256);
                }
                bool newMessageCircle = true;
                // For example, a 600-character body gives a first page of 252 characters plus
                // "...", which is 255. The remaining 348 are more than 252, so the next page is
                // "..." plus 249 characters plus "...". The remaining 99 get a "..." prefix and
                // become the last page, 102 characters long.
                if (message.Message.Length > 255)
                {
                    // The first page may hold 255 characters; later pages need room for a leading
                    // "...", so their limit is 252.
                    while (message.Message.Length > (newMessageCircle ? 255 : 252))
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(newMessageCircle ? "" : "...");
                        sb.Append(message.Message.Substring(0, newMessageCircle ? 252 : 249));
                        sb.Append("...");
                        // Drops the characters just placed on the page and keeps the rest for the
                        // next round.
                        message.Message = message.Message.Substring(newMessageCircle ? 252 : 249, message.Message.Length - (newMessageCircle ? 252 : 249));
                        // Each page copies the notice's Id, Title, cluster and shown state, and
                        // gets a "Next" button with an empty uri.
                        parsedMessages.Add(new NotifyMessage()
                        {
                            ActionButtonTitle = "Next",
                            ActionButtonUri = string.Empty,
                            Cluster = message.Cluster,
                            Id = message.Id,
                            IsShown = message.IsShown,
                            Message = sb.ToString(),
                            Title = message.Title
                        });
                        // When at most 252 remain, the leading "..." is added here, which keeps the
                        // last page within 255, and the loop ends. The rest then goes out as the
                        // original notice with its own button.
                        if (message.Message.Length <= 252)
                        {
                            message.Message = "..." + message.Message;
                            newMessageCircle = true;
                        }
                        else
                        {
                            newMessageCircle = false;
                        }
                    }
                }
                
                // The original notice, now holding the last part of a split body, goes after its
                // pages and keeps its own button title and uri.
                parsedMessages.Add(message);
            }
            return parsedMessages;
        }

        public void Handle(NotifyServiceIsBusyMessage message)
        {
            // Re-arms the session so the next show call publishes a page.
            _showNotifyMessageSession.IsNotFinished = true;
        }
    }
}
