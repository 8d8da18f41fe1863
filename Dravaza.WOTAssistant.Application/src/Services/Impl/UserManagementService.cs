/*
 * Wraps an IDataServer's asynchronous user-info loads and turns their completion events into
 * service-level Completed or Failed events. The constructor subscribes to the server's two
 * completion events through Rx FromEvent. Callers start a load with LoadUserPublicInfo or
 * LoadUserPrivateAccountInfo, and the response later comes back through the matching subscription
 * to a Process method. That method routes the result through the inherited ProcessResponse to the
 * right event. Dispose releases both subscriptions, which detaches the handlers from the server.
 */
using System;
using Microsoft.Phone.Reactive;
using Tequila.Phone.Infrastructure.Logging;
using Dravaza.WOTAssistant.Application.Services;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;

namespace Dravaza.WOTAssistant.Application.Services.Impl {
    public class UserManagementService : ServiceBase, IUserManagementService {
        private readonly ILogger _logger;
        private readonly IDataServer _dataServer;
        /// <summary>
        /// Disposing either handle runs the FromEvent remove lambda, unhooking this service from
        /// the data server event.
        /// </summary>
        private IDisposable _userPublicInfoSubscription;
        private IDisposable _privateAccountInfoSubscription;

        public UserManagementService(ILoggerFactory factory, IDataServer dataServer) {
            if(dataServer == null)
                throw new ArgumentNullException("dataServer");
            // Only the data server is required; a null logger factory falls back to
            // DefaultLoggerFactory.
            if(factory == null)
                factory = new DefaultLoggerFactory();
            _logger = factory.Get(GetType());
            _dataServer = dataServer;
            // Subscribing here, before any load can be started, means no completion event is
            // missed. An Rx error raises LoadUserPublicInfoFailed, and the completion callback
            // does nothing.
            _userPublicInfoSubscription = Microsoft.Phone.Reactive.Observable.FromEvent<AsyncOperationCompletedEventArgs<UserInfoRequest, OperationResponse<IUserPublicInfo>>>(
                eh => _dataServer.LoadPublicInfoCompleted += eh,
                eh => _dataServer.LoadPublicInfoCompleted -= eh)
                .Subscribe(data => ProcessLoadUserPublicInfoResponse(data.EventArgs), ex => OnServiceOperationFailed(LoadUserPublicInfoFailed, ex), () => { });
            _privateAccountInfoSubscription = Microsoft.Phone.Reactive.Observable.FromEvent<AsyncOperationCompletedEventArgs<UserInfoRequest, OperationResponse<PrivateAccountInfo>>>(
                eh => _dataServer.LoadPrivateAccountInfoCompleted += eh,
                eh => _dataServer.LoadPrivateAccountInfoCompleted -= eh)
                .Subscribe(data => ProcessLoadPrivateAccountInfoResponse(data.EventArgs), ex => OnServiceOperationFailed(LoadUserPrivateAccountInfoFailed, ex), () => { });
        }
        public event EventHandler<EventArgs<IUserPublicInfo>> LoadUserPublicInfoCompleted;
        public event EventHandler<ServiceErrorEventArgs> LoadUserPublicInfoFailed;
        public event EventHandler<EventArgs<PrivateAccountInfo>> LoadUserPrivateAccountInfoCompleted;
        public event EventHandler<ServiceErrorEventArgs> LoadUserPrivateAccountInfoFailed;


        /// <summary>
        /// Returns at once; the result arrives only through LoadUserPublicInfoCompleted or
        /// LoadUserPublicInfoFailed. The last flag is carried unchanged inside the request.
        /// </summary>
        public void LoadUserPublicInfo(Session session, long accountId, bool exceptionsWhoCaresMode = false) {
            _dataServer.LoadPublicInfoAsync(new UserInfoRequest(session, accountId, exceptionsWhoCaresMode));
        }
        public void LoadUserPrivateAccountInfo(Session session, long accountId, bool exceptionsWhoCaresMode = false) {
            _dataServer.LoadPrivateAccountInfoAsync(new UserInfoRequest(session, accountId, exceptionsWhoCaresMode));
        }

        private void ProcessLoadPrivateAccountInfoResponse(AsyncOperationCompletedEventArgs<UserInfoRequest, OperationResponse<PrivateAccountInfo>> e) {
            try {
                // Three routes: success raises Completed with resp.Data; the second failure route
                // reports no exception (null); the third passes the caught exception along.
                ProcessResponse(e,
                    (req, resp) => OnServiceOperationSuccess(LoadUserPrivateAccountInfoCompleted, resp.Data),
                    (req, resp) => OnServiceOperationFailed(LoadUserPrivateAccountInfoFailed, null),
                    (req, resp, ex) => OnServiceOperationFailed(LoadUserPrivateAccountInfoFailed, ex)
                );
            } catch(Exception ex) {
                // Anything thrown while routing is logged and reported as a failure. This includes
                // exceptions from Completed handlers, so the error does not escape the
                // subscription callback.
                _logger.Write(Level.Error, ex);
                OnServiceOperationFailed(LoadUserPrivateAccountInfoFailed, ex);
            }
        }
        /// <summary>
        /// Same routing as the private-account path, but for public info and its own pair of
        /// events.
        /// </summary>
        private void ProcessLoadUserPublicInfoResponse(AsyncOperationCompletedEventArgs<UserInfoRequest, OperationResponse<IUserPublicInfo>> eventArgs) {
            try {
                ProcessResponse(eventArgs,
                       (req, resp) => OnServiceOperationSuccess(LoadUserPublicInfoCompleted, resp.Data),
                       (req, resp) => OnServiceOperationFailed(LoadUserPublicInfoFailed, null),
                       (req, resp, ex) => OnServiceOperationFailed(LoadUserPublicInfoFailed, ex)
                   );
            }catch (Exception ex){
                _logger.Write(Level.Error, ex);
                OnServiceOperationFailed(LoadUserPublicInfoFailed, ex);
            }

        }
        protected override void Dispose(bool disposing){
            if (disposing){
                // The null checks and resets let Dispose run more than once without disposing a
                // subscription twice.
                if (_userPublicInfoSubscription != null)
                {
                    _userPublicInfoSubscription.Dispose();
                    _userPublicInfoSubscription = null;
                }
                if (_privateAccountInfoSubscription != null){
                    _privateAccountInfoSubscription.Dispose();
                    _privateAccountInfoSubscription = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
