/*
 * Wraps the data server's asynchronous user search in an event-based service. The constructor
 * subscribes once to the server's "UsersSearchCompleted" event, so every finished search passes
 * through ProcessSearchUsersResponse and comes out as SearchUsersCompleted, SearchUsersCancelled
 * or SearchUsersFailed. SearchUsers only starts a request, and results arrive later through those
 * events, so handlers should be attached before calling it.
 */
using System;
using Tequila.Phone.Infrastructure.Logging;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;
using Dravaza.WOTAssistant.Localization;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;
using Microsoft.Phone.Reactive;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;


namespace Dravaza.WOTAssistant.Application.Services.Impl
{
    public class UsersSearchService : ServiceBase, IUsersSearchService
    {
        private readonly IDataServer _dataServer;
        private readonly ILogger _logger;
        IDisposable _usersSearchSubscription;

        public UsersSearchService(ILoggerFactory factory, IDataServer dataServer)
        {
            // The data server is required because the constructor subscribes to it at once, while
            // a null logger factory falls back to a default one.
            if (dataServer == null) throw new ArgumentNullException("dataServer");

            _logger = (factory ?? new DefaultLoggerFactory()).Get(GetType());
            _dataServer = dataServer;

            // Subscribing here, before any SearchUsers call, means no completed search is missed.
            var searchUsersCompletedObs = this.CreateObservableFromEvent<UsersSearchRequest, OperationResponse<PagedResult<Member>>>(_dataServer, "UsersSearchCompleted");
            _usersSearchSubscription = searchUsersCompletedObs.Subscribe(data => ProcessSearchUsersResponse(data.EventArgs), // processing new result of search operation 
                                             ex => OnServiceOperationFailed(SearchUsersFailed, ex), //possible errors manage
                                             () => { });
        }

        private void ProcessSearchUsersResponse(AsyncOperationCompletedEventArgs<UsersSearchRequest, OperationResponse<PagedResult<Member>>> eventArgs)
        {
            try
            {
                // The success callback passes resp.Data as the search result, and an unsuccessful
                // response is reported as a cancellation rather than a failure.
                ProcessResponse(eventArgs, (req, resp) => OnServiceOperationSuccess(SearchUsersCompleted, resp.Data),
                //if response not successful
                                (req, resp) =>
                                {
                                    // Without this check, raising the event with no subscribers
                                    // would throw a NullReferenceException.
                                    if (SearchUsersCancelled != null)
                                    {
                                        SearchUsersCancelled(this, EventArgs.Empty);
                                    }
                                },
                                //any exception
                                (req, resp, ex) => OnServiceOperationFailed(SearchUsersFailed, ex));
            }
            catch (Exception e)
            {
                // This catches exceptions from ProcessResponse or from a handler, logs them, and
                // reports them through SearchUsersFailed.
                _logger.Write(Level.Error, e);
                OnServiceOperationFailed(SearchUsersFailed, e);
            }
        }

        #region Implementation of IUsersSearchService

        public event EventHandler<EventArgs<PagedResult<Member>>> SearchUsersCompleted;

        public event EventHandler<ServiceErrorEventArgs> SearchUsersFailed;

        public event EventHandler<EventArgs> SearchUsersCancelled;

        public void SearchUsers(Session session, UsersSearchParameters usersSearchParameters)
        {
            // A null usersSearchParameters throws a NullReferenceException here, before any
            // request is sent.
            _dataServer.SearchUsersAsync(new UsersSearchRequest(session)
                                             {
                                                 Query = usersSearchParameters.Query,
                                                 Limit = usersSearchParameters.Limit,
                                                 Offset = usersSearchParameters.Offset
                                             });
        }
        #endregion
    }
}
