/*
 * Signs a user in through two chained asynchronous data-server calls. Authenticate opens a
 * session; OpenSessionCompleted hashes the returned token and sends the authentication request;
 * AuthenticateUserCompleted builds a Session from that request and its response. Each completion
 * handler passes ProcessResponse separate success, cancel and failure callbacks. The outcome
 * surfaces through the completed, canceled or failed event, raised via the OnServiceOperation
 * helpers. Synchronous DataServerInteractivityException errors from the data-server calls are
 * logged and reported as AuthenticationFailed.
 */
using System;
using Tequila.Phone.Infrastructure.Logging;
using Dravaza.WOTAssistant.Application.Infrastructure;
using Dravaza.WOTAssistant.Domain.Authentication;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;

namespace Dravaza.WOTAssistant.Application.Services.Impl
{
    public class AuthenticationService : ServiceBase, IAuthenticationService
    {
        private readonly IDataServer _dataServer;
        private readonly ILogger _logger;
        private readonly ITokenHashProvider _tokenHashProvider;

        public event EventHandler<System.EventArgs<Credentials>> AuthenticationCanceled;
        public event EventHandler<System.EventArgs<Session>> AuthenticationCompleted;
        public event EventHandler<ServiceErrorEventArgs<Session>> AuthenticationFailed;

        /// <summary>
        /// The data server and the hash provider are both required. A null logger factory falls
        /// back to DefaultLoggerFactory.
        /// </summary>
        public AuthenticationService(ILoggerFactory factory, IDataServer dataServer, ITokenHashProvider tokenHashProvider)
        {
            if (dataServer == null)
            {
                throw new ArgumentNullException("dataServer");
            }

            if (tokenHashProvider == null)
            {
                throw new ArgumentNullException("tokenHashProvider");
            }

            _tokenHashProvider = tokenHashProvider;
            _dataServer = dataServer;
            _logger = (factory ?? new DefaultLoggerFactory()).Get(GetType());

            // These subscriptions are removed in Dispose; while they remain, the data server holds
            // a reference to this instance and keeps calling it.
            _dataServer.OpenSessionCompleted += OpenSessionCompleted;
            _dataServer.AuthenticateUserCompleted += AuthenticateUserCompleted;
        }

        /// <summary>
        /// Second stage: on success, the Session combines the request's access token and
        /// credentials with the server's session details. The catch reports any exception thrown
        /// during processing as a failure, including one from the success path, using the request's
        /// credentials.
        /// </summary>
        private void AuthenticateUserCompleted(object sender, AsyncOperationCompletedEventArgs<AuthenticateUserRequest, OperationResponse<SessionDetails>> e)
        {
            try
            {
                ProcessResponse(e,
                                (req, resp) => OnServiceOperationSuccess(AuthenticationCompleted, new Session
                                                                                                      {
                                                                                                          AccessToken = req.AccessToken,
                                                                                                          Details = resp.Data,
                                                                                                          UserCredentials = req.Credentials
                                                                                                      }),
                                (req, resp) => OnAuthenticationCanceled(req.Credentials),
                                (req, resp, ex) => OnAuthenticationFailed(req.Credentials, ex));
            }
            catch (Exception error)
            {
                OnAuthenticationFailed(e.Request.Credentials, error);
            }
        }

        /// <summary>
        /// First stage: the session token in resp.Data is passed on to AuthenticateUser, and cancel
        /// or failure end the chain here.
        /// </summary>
        private void OpenSessionCompleted(object sender, AsyncOperationCompletedEventArgs<OpenSessionRequest, OperationResponse<string>> e)
        {
            ProcessResponse(e,
                            (req, resp) => AuthenticateUser(req.Credentials, resp.Data),
                            (req, resp) => OnAuthenticationCanceled(req.Credentials),
                            (req, resp, ex) => OnAuthenticationFailed(req.Credentials, ex));
        }

        /// <summary>
        /// Only starts the chain, and the result arrives later through one of the events. Only
        /// DataServerInteractivityException is caught and converted here. Other exceptions, and the
        /// ArgumentNullException for null credentials, reach the caller.
        /// </summary>
        public void Authenticate(Credentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            try
            {
                _dataServer.OpenSessionAsync(new OpenSessionRequest(credentials));
            }
            catch (DataServerInteractivityException error)
            {
                _logger.Write(Level.Error, error);
                OnAuthenticationFailed(credentials, error);
            }
        }

        /// <summary>
        /// Only the hash from the provider, not the token itself, is passed to
        /// AuthenticateUserRequest. Exceptions from CreateTokenHash other than
        /// DataServerInteractivityException are not caught here.
        /// </summary>
        private void AuthenticateUser(Credentials credentials, string token)
        {
            try
            {
                var tokenHash = _tokenHashProvider.CreateTokenHash(token);

                _dataServer.AuthenticateUserAsync(new AuthenticateUserRequest(credentials, tokenHash));
            }
            catch (DataServerInteractivityException error)
            {
                _logger.Write(Level.Error, error);
                OnAuthenticationFailed(credentials, error);
            }
        }

        private void OnAuthenticationCanceled(Credentials credentials)
        {
            OnServiceOperationCanceled(AuthenticationCanceled, credentials);
        }

        /// <summary>
        /// Failures report a Session that holds only the credentials, so subscribers can tell which
        /// attempt failed. error defaults to null.
        /// </summary>
        private void OnAuthenticationFailed(Credentials credentials, Exception error = null)
        {
            OnServiceOperationFailed(AuthenticationFailed, new Session {UserCredentials = credentials}, error);
        }

        /// <summary>
        /// Handlers are detached only on explicit disposal, before the base class runs its own
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_dataServer != null)
                {
                    _dataServer.OpenSessionCompleted -= OpenSessionCompleted;
                    _dataServer.AuthenticateUserCompleted -= AuthenticateUserCompleted;
                }
            }

            base.Dispose(disposing);
        }
    }
}
