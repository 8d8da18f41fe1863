/*
 * Sends asynchronous HTTP requests to the remote data server for account info, statistics, user
 * search, news, sessions and notifications, and reports each outcome through a completion event.
 * Every public Async method builds a URI from the cluster configuration and hands it to
 * DoGetRequest or DoPostRequest. It also supplies a converter that turns the response stream into
 * an OperationResponse. ProcessWebRequest runs the converter and routes the result to a success
 * callback, or on any exception to a failure callback; both end in OnGenericCompleted or
 * OnGenericError, which raise the event. Request validation and the network check run before any
 * I/O and throw to the caller, while later errors arrive through the event.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Dravaza.WOTAssistant.Core.Diagnostics;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;
using Dravaza.WOTAssistant.Domain.Rss;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain;
using Tequila.Phone.Infrastructure.Logging;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
    /// <summary>
    /// Each call carries its own context in the request object and in captured lambdas, so
    /// concurrent calls share only the logger, the network manager and the event subscriber lists.
    /// </summary>
    public class RemoteDataServerProxy : IDataServer
    {
        /// <summary>
        /// These two events start with an empty handler, so they are never null. The events
        /// declared below start null and are raised only when something has subscribed, as
        /// OnGenericCompleted checks.
        /// </summary>
        public event EventHandler<AsyncOperationCompletedEventArgs<UserInfoRequest, OperationResponse<IUserPublicInfo>>> LoadPublicInfoCompleted = (e, m) => { };
        public event EventHandler<AsyncOperationCompletedEventArgs<UserInfoRequest, OperationResponse<PrivateAccountInfo>>> LoadPrivateAccountInfoCompleted = (e, m) => { };
        public event AsyncOperationCompletedEventHandler<OpenSessionRequest, OperationResponse<string>> OpenSessionCompleted;
        public event AsyncOperationCompletedEventHandler<AuthenticateUserRequest, OperationResponse<SessionDetails>> AuthenticateUserCompleted;
        public event AsyncOperationCompletedEventHandler<UsersSearchRequest, OperationResponse<PagedResult<Member>>> UsersSearchCompleted;
        public event AsyncOperationCompletedEventHandler<OperationRequest, OperationResponse<System.Collections.Generic.IEnumerable<NewsItem>>> LoadingNewsCompleted;
        public event AsyncOperationCompletedEventHandler<NewsItemRequest, OperationResponse<NewsItem>> LoadingNewsItemContentCompleted;
        public event AsyncOperationCompletedEventHandler<UserStatisticsRequest,OperationResponse<IUserPublicInfoStatistics>> GetUserPeriodStatisticsCompleted;
        public event AsyncOperationCompletedEventHandler<NotifyMessageRequest, OperationResponse<NotifyMessages>> GetNotifyMessagesCompleted;
        private readonly ILogger _logger;
        private readonly INetworkManager _networkManager;

        public RemoteDataServerProxy(ILoggerFactory loggerFactory, INetworkManager networkManager)
        {
            // A missing logger factory falls back to DefaultLoggerFactory, so only the network
            // manager is required.
            _logger = (loggerFactory ?? new DefaultLoggerFactory()).Get(typeof(RemoteDataServerProxy));

            
            if (networkManager == null)
            {
                throw new ArgumentNullException("networkManager");
            }

            _networkManager = networkManager;
            
        }

        public void LoadPublicInfoAsync(UserInfoRequest request)
        {
            // Stamps the request's AccountId onto the returned data, then raises
            // LoadPublicInfoCompleted. Failures are reported only when ExceptionsWhoCaresMode is
            // off. With it on, a failed request raises no event at all, and a subscriber waiting
            // for completion hears nothing.
            Action<UserInfoRequest, OperationResponse<IUserPublicInfo>, Exception> onCompletedAction = (req, res, ex) =>
                {
                    if (res != null && res.Data != null)
                        res.Data.AccountId = req.AccountId;

                    if (ex == null)
                        OnGenericCompleted(LoadPublicInfoCompleted, req, res, null);
                    else
                    {
                        if (!req.ExceptionsWhoCaresMode)
                        {
                            OnGenericError(LoadPublicInfoCompleted, req, res, ex);
                        }
                    }
                };

            // The converter reads the JSON into a UserPublicInfoResponse. Only when the server
            // reports success does it map the result, using the cluster's portal version and WOT
            // root URI.
            DoGetRequest(CreatePublicInfoUri, request,
                success: (req, res) => onCompletedAction(req, res, null),
                failure: onCompletedAction,
                converter: stream =>
                                  {
                                      Func<UserPublicInfoResponse, IUserPublicInfo> successAction = data =>
                                                                                          {
                                                                                              var configuration = GetConfiguration(request.Cluster);
                                                                                              return data.Result.ToUserPublicInfo(configuration.PortalVersion, configuration.ApiConfiguration.WotRootUri.AbsoluteUri);
                                                                                          };
                                      return Create(stream, successAction);
                                  });
        }

        public void LoadPrivateAccountInfoAsync(UserInfoRequest request)
        {
            // The URI is built by a factory that DoPostRequest calls inside its try block, so a
            // configuration failure reaches the failure callback rather than the caller. The token
            // and credentials go in the POST body written by WritePrivateAccountInfoParameters.
            DoPostRequest(() => CreatePrivateAccountInfoUri(request), request, WritePrivateAccountInfoParameters,
                success: (UserInfoRequest req, OperationResponse<PrivateAccountInfo> res) => LoadPrivateAccountInfoAsyncCompletedAction(req, res, null),
                failure: LoadPrivateAccountInfoAsyncCompletedAction,
                converter: stream =>
                {
                    Func<PrivateAccountInfoResponse, PrivateAccountInfo> successAction = data =>
                    {
                        return data.Result.ToPrivateAccountInfo();
                    };
                    return Create(stream, successAction);
                });
        }

        /// <summary>
        /// Shared completion path for private account info, following the same rules as public
        /// info: it stamps AccountId and stays silent on failure when ExceptionsWhoCaresMode is
        /// set.
        /// </summary>
        private void LoadPrivateAccountInfoAsyncCompletedAction(UserInfoRequest request, OperationResponse<PrivateAccountInfo> response, Exception exception)
        {
            if (response != null && response.Data != null)
                response.Data.AccountId = request.AccountId;

            if (exception == null)
                OnGenericCompleted(LoadPrivateAccountInfoCompleted, request, response, null);
            else
            {
                if (!request.ExceptionsWhoCaresMode)
                {
                    OnGenericError(LoadPrivateAccountInfoCompleted, request, response, exception);
                }
            }
        }

        public void LoadNewsAsync(OperationRequest request)
        {
            // News failures always raise LoadingNewsCompleted with an error, whatever request
            // flags are set.
            Action<OperationRequest, OperationResponse<System.Collections.Generic.IEnumerable<NewsItem>>, Exception> onCompletedAction = (req, res, ex) =>
                {
                    if (ex == null)
                        OnGenericCompleted(LoadingNewsCompleted, req, res, null);
                    else
                    {
                        OnGenericError(LoadingNewsCompleted, req, res, ex);
                    }
                };

            // The news URI comes from the cluster's API configuration and is built inside
            // DoGetRequest's try block. The lambda ignores its argument and uses the captured
            // request.
            DoGetRequest(req => 
                {
                    var configuration = GetConfiguration(request.Cluster);
                    var url = configuration.ApiConfiguration.CreateNewsUri().AbsoluteUri;
                    return new Uri(url);
                }, request,
                success: (req, res) => onCompletedAction(req, res, null),
                failure: onCompletedAction,
                converter: (stream) =>
                {
                    // Unlike the JSON converters, this one parses RSS. A parse error is logged and
                    // turned into an Unexpected error response, which still travels the success
                    // path, so subscribers see Status Error with no Exception.
                    try
                    {
                        var result = stream.RssDeserialize();
                        return new OperationResponse<System.Collections.Generic.IEnumerable<NewsItem>>(){ Status = StatusType.Ok, Data = result.Result };
                    }
                    catch (Exception ex)
                    {
                        _logger.Write(Level.Error, ex);
                    }

                    return new OperationResponse<System.Collections.Generic.IEnumerable<NewsItem>> { Error = ErrorType.Unexpected, Status = StatusType.Error };
                });
        }

        public void LoadNewsItemContentAsync(NewsItemRequest request)
        {
            Action<NewsItemRequest, OperationResponse<NewsItem>, Exception> onCompletedAction = (req, res, ex) =>
                {
                    if (ex == null)
                        OnGenericCompleted(LoadingNewsItemContentCompleted, req, res, null);
                    else
                    {
                        OnGenericError(LoadingNewsItemContentCompleted, req, res, ex);
                    }
                };

            // The item page URL comes straight from the request, so no cluster URI is built for
            // the fetch itself.
            DoGetRequest(req => new Uri(req.Url), request,
                success: (req, res) => onCompletedAction(req, res, null),
                failure: onCompletedAction,
                converter: (stream) =>
                {
                    try
                    {
                        // Extracts the XHTML content part relative to the cluster's WOT root and
                        // converts it to XAML. The resulting NewsItem carries only that content
                        // plus the request's Guid, which lets the subscriber match it to the item
                        // it asked for.
                        var configuration = GetConfiguration(request.Cluster);
                        var content = NewsContentHelper.GetXhtmlContentPart(configuration.ApiConfiguration.WotRootUri.ToString(), stream, null);
                        var xamlContent = XhtmlToXamlConverter.Convert(content);
                        
                        var result = new NewsItemResponse
                        {
                            Result = new NewsItem
                            {
                                ItemContent = xamlContent
                            }
                        };
                        // Without this Guid the returned item would have no link back to the news
                        // entry that was requested.
                        result.Result.Guid = request.Guid;
                        return new OperationResponse<NewsItem> { Status = StatusType.Ok, Data = result.Result };
                    }
                    catch(Exception ex)
                    {
                        _logger.Write(Level.Error, ex);
                    }

                    return new OperationResponse<NewsItem> { Error = ErrorType.Unexpected, Status = StatusType.Error };
                });
        }
        /// <summary>
        /// Opening a session posts the app identity taken from the cluster configuration and
        /// returns the token string from OpenSessionResponse as the data.
        /// </summary>
        public void OpenSessionAsync(OpenSessionRequest request)
        {
            DoPostRequest(
                uri: () =>
                {
                    var configuration = GetConfiguration(request.Cluster);
                    return configuration.ApiConfiguration.CreateSessionUri();
                }, 
                request: request, 
                writeParametersAction: WriteOpenSessionParameters,
                success: (req, res) => OnGenericCompleted(OpenSessionCompleted, req, res), 
                failure: (req, res, ex) => OnGenericError(OpenSessionCompleted, req, res, ex),
                converter: stream => Create<OpenSessionResponse, string>(stream, data => data.Token));
        }

        /// <summary>
        /// Logging in posts the access token with the escaped user name and password, and maps the
        /// response Info to SessionDetails.
        /// </summary>
        public void AuthenticateUserAsync(AuthenticateUserRequest request)
        {
            DoPostRequest(
                uri: () =>
                {
                    var configuration = GetConfiguration(request.Cluster);
                    return configuration.ApiConfiguration.CreateLoginUri();
                },                    
                request: request, 
                writeParametersAction: WriteAuthenticateUserParameters,
                success: (req, res) => OnGenericCompleted(AuthenticateUserCompleted, req, res),
                failure: (req, res, ex) => OnGenericError(AuthenticateUserCompleted, req, res, ex),
                converter: stream => Create<AuthenticateUserResponse, SessionDetails>(stream, data => data.Info.ToAuthenticatedUserInfo()));
        }


        public void SearchUsersAsync(UsersSearchRequest request)
        {
            Action<UsersSearchRequest, OperationResponse<PagedResult<Member>>, Exception> onCompletedAction = (req, res, ex) =>
            {
                if (ex == null)
                    OnGenericCompleted(UsersSearchCompleted, req, res, null);
                else
                {
                    OnGenericError(UsersSearchCompleted, req, res, ex);
                }
            };

            // CreateSearchUri puts the token, query, offset and an optional limit into the query
            // string.
            DoGetRequest(CreateSearchUri, request,
                success: (req, res) => onCompletedAction(req, res, null),
                failure: onCompletedAction,
                converter: stream => Create<UsersSearchResponse, PagedResult<Member>>(stream, data => data.Result.ToPagedResult()));
        }

        public void GetUserPeriodStatisticsAsync(UserStatisticsRequest request)
        {
            // This handler passes the captured request rather than req. Both refer to the same
            // object handed to DoGetRequest.
            Action<UserStatisticsRequest, OperationResponse<IUserPublicInfoStatistics>, Exception> onCompletedAction = (req, res, ex) =>
            {
                if (ex == null)
                    OnGenericCompleted(GetUserPeriodStatisticsCompleted, request, res, null);
                else
                {
                    if (!request.ExceptionsWhoCaresMode)
                    {
                        OnGenericError(GetUserPeriodStatisticsCompleted, request, res, ex);
                    }
                }
            };

            DoGetRequest(CreatePublicInfoStatisticsUri, request,
                success: (req, res) => onCompletedAction(req, res, null),
                failure: onCompletedAction,
                converter: stream =>
                {
                    // The statistics URI asks for 336, 168 and 24 hours ago, in that order. This
                    // mapping reads result index 0 as two weeks, 1 as one week and 2 as one day. A
                    // result with fewer than three entries throws here, and Create logs that and
                    // turns it into an Unexpected error response.
                    Func<GetUserPeriodStatisticsResponse, IUserPublicInfoStatistics> successAction =
                    data =>
                    {
                        var configuration = GetConfiguration(request.Cluster);

                        var version = configuration.PortalVersion;
                        var wotUriPath = configuration.ApiConfiguration.WotRootUri.AbsoluteUri;

                        var periods = data.Result;
                        return new UserPublicInfoStatistics
                        {
                            AccountId = request.AccountId,
                            DayStatisticsPublicInfo = periods[2].StatsData.ToUserPublicInfo(version, wotUriPath),
                            WeekStatisticsPublicInfo = periods[1].StatsData.ToUserPublicInfo(version, wotUriPath),
                            TwoWeeksStatisticsPublicInfo = periods[0].StatsData.ToUserPublicInfo(version, wotUriPath)
                        };
                    };
                    return Create(stream, successAction);
                });
        }

        public void GetNotifyMessagesAsync(NotifyMessageRequest request)
        {
            Action<NotifyMessageRequest, OperationResponse<NotifyMessages>, Exception> onCompletedAction = (req, res, ex) =>
            {
                if (ex == null)
                    OnGenericCompleted(GetNotifyMessagesCompleted, req, res, null);
                else
                {
                    OnGenericError(GetNotifyMessagesCompleted, req, res, ex);
                }
            };
            
            DoGetRequest(CreateNotificationMessagesUri, request,
                success: (req, res) => onCompletedAction(req, res, null),
                failure: onCompletedAction,
                converter: stream =>
                {
                    // Builds NotifyMessages from every mapped server message, the server's LastId
                    // and the request cluster. The result therefore records where this batch ended
                    // and which cluster it came from.
                    Func<ServerNotifyMessagesResponse, NotifyMessages> successAction =
                      data =>
                      {
                          return new NotifyMessages(data.Messages.Select(mes => mes.ToNotifyMessage()), data.LastId, request.Cluster);
                      };
                    return Create(stream, successAction);
                });
        }

        #region Helper Uri Methods

        /// <summary>
        /// A limit parameter is added only when Limit is above zero. For example, Offset 20 and
        /// Limit 10 give ...?token=T&amp;query=Q&amp;offset=20&amp;limit=10, while Limit 0 omits
        /// limit entirely. All values are inserted as given, without escaping.
        /// </summary>
        private static Uri CreateSearchUri(UsersSearchRequest request)
        {
            var configuration = GetConfiguration(request.Cluster);

            var uri = configuration.ApiConfiguration.CreateSearchUsersUri().AbsoluteUri;

            var sb = new StringBuilder();
            sb.AppendFormat("{0}?token={1}&query={2}&offset={3}", uri, request.AccessToken, request.Query, request.Offset);

            if (request.Limit > 0)
            {
                sb.AppendFormat("&limit={0}", request.Limit);
            }

            return new Uri(sb.ToString());
        }

        /// <summary>
        /// Public info is a GET request with the token and account_id in the query string.
        /// </summary>
        private static Uri CreatePublicInfoUri(UserInfoRequest request)
        {
            var configuration = GetConfiguration(request.Cluster);

            var uri = configuration.ApiConfiguration.CreatePlayerInfoUri().AbsoluteUri;

            var url = string.Format("{0}?token={1}&account_id={2}", uri, request.AccessToken, request.AccountId);
            return new Uri(url);
        }

        /// <summary>
        /// The private info URI carries no request values; the token and credentials are written to
        /// the POST body instead.
        /// </summary>
        private static Uri CreatePrivateAccountInfoUri(UserInfoRequest request)
        {
            var configuration = GetConfiguration(request.Cluster);

            return configuration.ApiConfiguration.CreatePrivateAccountInfoUri();
        }

        private static Uri CreateNotificationMessagesUri(NotifyMessageRequest request)
        {
            var configuration = GetConfiguration(request.Cluster);

            var uri = configuration.ApiConfiguration.CreateNotifyMessagesUri().AbsoluteUri;
            // Every value except from_id comes from the cluster configuration, and device_id is a
            // fixed literal in the format string.
            var url = string.Format("{0}?from_id={1}&server={2}&app_company={3}&app_version={4}&app_product={5}&device_platform={6}&device_id=123"
                , uri
                , request.FromId
                , configuration.Server
                , configuration.Company
                , configuration.Version
                , configuration.Product
                , configuration.Platform);
            return new Uri(url);
        }

        private static Uri CreatePublicInfoStatisticsUri(UserStatisticsRequest request)
        {
            var configuration = GetConfiguration(request.Cluster);

            var uri = configuration.ApiConfiguration.CreateGetUserPeriodStatisticsUri().AbsoluteUri;
            // hours_ago is repeated three times. TotalHours gives 336, 168 and 24, and the
            // statistics converter relies on this order when it reads result indexes 0, 1 and 2.
            var url = String.Format("{0}?account_id={1}&hours_ago={2}&hours_ago={3}&hours_ago={4}&server={5}&platform={6}"
                , uri
                , request.AccountId
                , TimeSpan.FromDays(14).TotalHours
                , TimeSpan.FromDays(7).TotalHours
                , TimeSpan.FromDays(1).TotalHours
                ,  configuration.Server
                , configuration.Platform);
            return new Uri(url);
        }
        #endregion
        
        #region Helper Payload Methods
        private void WriteAuthenticateUserParameters(Stream stream, AuthenticateUserRequest request)
        {
            // The user name and password are escaped with Uri.EscapeDataString, so characters such
            // as & or = cannot split the form body. The token is inserted as is.
            var post = string.Format("token={0}&login={1}&password={2}", request.AccessToken, Uri.EscapeDataString(request.Credentials.UserName), Uri.EscapeDataString(request.Credentials.Password));
            
            // Only the login is written to this log line; the password is kept out of it.
            _logger.Write(Level.Debug, string.Format("login={0}", request.Credentials.UserName));

            stream.WriteParameters(() => post);
        }

        private void WritePrivateAccountInfoParameters(Stream stream, UserInfoRequest request)
        {
            // The credentials come from the request's stored Session, so Session and its
            // UserCredentials must be non-null when the body is written.
            var post = string.Format("token={0}&login={1}&password={2}", request.AccessToken, Uri.EscapeDataString(request.Session.UserCredentials.UserName), Uri.EscapeDataString(request.Session.UserCredentials.Password));

            stream.WriteParameters(() => post);
        }

        private void WriteOpenSessionParameters(Stream stream, OpenSessionRequest request)
        {
            // The whole body is logged at Debug level. It holds only app identity values from the
            // configuration and no credentials.
            var configuration = GetConfiguration(request.Cluster);

            var post = string.Format("app_product={0}&server={1}&&app_company={2}&app_version={3}", configuration.Product, configuration.Server, configuration.Company, configuration.Version);

            _logger.Write(Level.Debug, post);

            stream.WriteParameters(() => post);
        }
        #endregion

        #region Helper Request Do Methods
        /// <summary>
        /// Validation and the network check run before the try block, so their exceptions reach the
        /// caller synchronously instead of the failure callback. Everything after them, including
        /// building the URI, is caught and passed to failure with a default response.
        /// </summary>
        private void DoGetRequest<TRequest, TResponse>(Func<TRequest, Uri> uri, TRequest request, Action<TRequest, TResponse> success, Action<TRequest, TResponse, Exception> failure, Func<Stream, TResponse> converter)
            where TRequest : OperationRequest
            where TResponse : OperationResponse
        {
            EnsureRequestValid(request);

            _networkManager.ValidateNetworkState(true);

            try
            {
                var url = uri(request);

                // Only the part before '?' is logged, which keeps query values such as the token
                // out of the log.
                _logger.Write(Level.Debug, "HTTP GET Request URI --> {0}", url.AbsoluteUri.Split('?')[0]);

                // The transport extension either calls back with the WebRequest to process, or
                // calls back with an error that goes straight to failure with a default response.
                url.DoGetRequest(request, (r, wr) => ProcessWebRequest(wr, r, success, failure, converter), (r, e) => failure(r, default(TResponse), e));
            }
            catch (Exception ex)
            {
                if (failure != null)
                {
                    failure(request, default(TResponse), ex);
                }
            }
        }

        /// <summary>
        /// Same flow as DoGetRequest, except that the URI factory takes no argument and the request
        /// body is produced by writeParametersAction. Validation and the network check again throw
        /// to the caller.
        /// </summary>
        private void DoPostRequest<TRequest, TResponse>(Func<Uri> uri, TRequest request, Action<Stream, TRequest> writeParametersAction, Action<TRequest, TResponse> success, Action<TRequest, TResponse, Exception> failure, Func<Stream, TResponse> converter)
            where TRequest : OperationRequest
            where TResponse : OperationResponse
        {
            EnsureRequestValid(request);

            _networkManager.ValidateNetworkState(true);

            try
            {
                var url = uri();

                _logger.Write(Level.Debug, "HTTP POST Request URI --> {0}", url);

                url.DoPostRequest(request, writeParametersAction, (r, wr) => ProcessWebRequest(wr, r, success, failure, converter), (r, e) => failure(r, default(TResponse), e));
            }
            catch (Exception ex)
            {
                if (failure != null)
                {
                    failure(request, default(TResponse), ex);
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Walks the InnerException chain and returns the first WebException it finds, or null. An
        /// exception that wraps a wrapper around a WebException still yields that WebException.
        /// </summary>
        private static WebException GetWebException(Exception ex)
        {
            return ex is WebException ?
                                         ex as WebException : ex.InnerException == null ? null : GetWebException(ex.InnerException);
        }

        /// <summary>
        /// Turns a failure into a completion event. A cancelled web request is logged at Info level
        /// and reported as Status Cancelled with no error; if no response exists, an empty TResult
        /// is created for this. Any other exception is logged at Error level and wrapped in
        /// DataServerInteractivityException. A null exception still produces an error event
        /// carrying an empty DataServerInteractivityException.
        /// </summary>
        private void OnGenericError<TArgs, TResult>(AsyncOperationCompletedEventHandler<TArgs, TResult> handler, TArgs request, TResult response = null, Exception exception = null)
            where TArgs : OperationRequest
            where TResult : OperationResponse, new()
        {
            if (exception != null)
            {
                var wex = GetWebException(exception);
                if (wex != null)
                {
                    if (wex.Status == WebExceptionStatus.RequestCanceled)
                    {
                        _logger.Write(Level.Info, wex);
                       
                        if (response != null)
                        {
                            response.Status = StatusType.Cancelled;
                        }
                        else
                        {
                            response = new TResult();
                            response.Status = StatusType.Cancelled;
                        }
                        OnGenericCompleted(handler, request, response);
                        
                        return;
                    }
                }

                _logger.Write(Level.Error, exception);

                OnGenericCompleted(handler, request, response, new DataServerInteractivityException(exception));
            }
            else
            {
                OnGenericCompleted(handler, request, response, new DataServerInteractivityException());
            }
        }
        /// <summary>
        /// Overload for the events declared with AsyncOperationCompletedEventHandler. It raises the
        /// event only when a handler is attached.
        /// </summary>
        private void OnGenericCompleted<TArgs, TResult>(AsyncOperationCompletedEventHandler<TArgs, TResult> handler, TArgs request, TResult response = null, Exception exception = null)
            where TArgs : OperationRequest
            where TResult : OperationResponse
        {
            if (handler != null)
            {
                handler(this, CreateAsyncCompletedEventArgs(request, response, exception));
            }
        }

        /// <summary>
        /// Overload for the EventHandler-typed events. The null check still applies, though these
        /// two events start with an empty handler.
        /// </summary>
        private void OnGenericCompleted<TArgs, TResult>(EventHandler<AsyncOperationCompletedEventArgs<TArgs, TResult>> handler, TArgs request, TResult response = null, Exception exception = null)
            where TArgs : OperationRequest
            where TResult : OperationResponse
        {
            if (handler != null)
            {
                handler(this, CreateAsyncCompletedEventArgs(request, response, exception));
            }
        }

        /// <summary>
        /// Applies the same cancellation and error rules as the other OnGenericError, but for the
        /// EventHandler-typed events. The two overloads must be kept in step.
        /// </summary>
        private void OnGenericError<TArgs, TResult>(EventHandler<AsyncOperationCompletedEventArgs<TArgs, TResult>> handler, TArgs request, TResult response = null, Exception exception = null)
            where TArgs : OperationRequest
            where TResult : OperationResponse, new()
        {
            if (exception != null)
            {
                var wex = GetWebException(exception);
                if (wex != null)
                {
                    if (wex.Status == WebExceptionStatus.RequestCanceled)
                    {
                        _logger.Write(Level.Info, wex);

                        if (response != null)
                        {
                            response.Status = StatusType.Cancelled;
                        }
                        else
                        {
                            response = new TResult();
                            response.Status = StatusType.Cancelled;
                        }
                        OnGenericCompleted(handler, request, response);

                        return;
                    }
                }

                _logger.Write(Level.Error, exception);

                OnGenericCompleted(handler, request, response, new DataServerInteractivityException(exception));
            }
            else
            {
                OnGenericCompleted(handler, request, response, new DataServerInteractivityException());
            }
        }

        /// <summary>
        /// Callers in this class always leave the cancelled flag false; cancellation is reported
        /// through Response.Status instead.
        /// </summary>
        private static AsyncOperationCompletedEventArgs<TArgs, TResult> CreateAsyncCompletedEventArgs<TArgs, TResult>(TArgs request, TResult response, Exception error = null, bool cancelled = false, object state = null)
            where TArgs : OperationRequest
            where TResult : OperationResponse
        {
            return new AsyncOperationCompletedEventArgs<TArgs, TResult>(error, cancelled, state)
            {
                Request = request,
                Response = response,
            };
        }

        /// <summary>
        /// Reads the response as UTF-8 and hands the stream to the converter. An exception from the
        /// converter, or from successAction (which raises the event), is caught and sent to
        /// failureAction. As a result, an exception thrown by an event subscriber comes back as a
        /// failure event for the same request. A null webRequest throws before the try block.
        /// </summary>
        private static void ProcessWebRequest<TRequest, TResponse>(WebRequest webRequest, TRequest request, Action<TRequest, TResponse> successAction, Action<TRequest, TResponse, Exception> failureAction, Func<Stream, TResponse> converter)
            where TRequest : class
            where TResponse : class
        {
            if (webRequest == null)
            {
                throw new ArgumentNullException("webRequest");
            }

            try
            {
                webRequest.DoRequest(
                    stream =>
                        {
                            try
                            {
                                var response = converter(stream);
                                successAction(request, response);
                            }
                            catch (Exception ex)
                            {
                                if (failureAction != null)
                                {
                                    failureAction(request, default(TResponse), ex);
                                }
                            }
                        },
                        ex =>
                            {
                                // Transport errors reported by DoRequest go to failureAction with
                                // a default response, just like converter errors.
                                if (failureAction != null)
                                {
                                    failureAction(request, default(TResponse), ex);
                                }
                            },
                            Encoding.UTF8);
            }
            catch (Exception ex)
            {
                if (failureAction != null)
                {
                    failureAction(request, default(TResponse), ex);
                }
            }
        }

        /// <summary>
        /// A null request gives ArgumentNullException, and a request whose IsValid is false gives
        /// InvalidOperationException. Both reach the caller because the Do methods call this
        /// outside their try blocks.
        /// </summary>
        private static void EnsureRequestValid<T>(T request) where T : OperationRequest
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            if (!request.IsValid)
            {
                throw new InvalidOperationException();
            }


        }

        /// <summary>
        /// Deserializes JSON into TIn and builds the response from its Success flag. On success the
        /// status is Ok, with data from the mapping function. Otherwise the status is Error, the
        /// server's error is mapped by ToErrorType, and there is no data. The mapping runs only on
        /// success. A null stream or function, or any exception while parsing or mapping, gives
        /// Status Error with ErrorType.Unexpected. These error responses still go through the
        /// success callback.
        /// </summary>
        private OperationResponse<TOut> Create<TIn, TOut>(Stream stream, Func<TIn, TOut> data)
            where TIn : Response
            where TOut : class
        {
            if (stream != null && data != null)
            {
                try
                {
                    var response = stream.JsonDeserialize<TIn>();
                    var success = response.Success;

                    return new OperationResponse<TOut>
                    {
                        Status = success ? StatusType.Ok : StatusType.Error,
                        Error = success ? ErrorType.NoError : response.Error.ToErrorType(),
                        Data = success ? data(response) : default(TOut)
                    };
                }
                catch (Exception ex)
                {
                    _logger.Write(Level.Error, ex);
                }
            }

            return new OperationResponse<TOut> { Status = StatusType.Error, Error = ErrorType.Unexpected };
        }
        /// <summary>
        /// Looks up the configuration for the given cluster on every call; this class caches
        /// nothing.
        /// </summary>
        private static IDataServerConfiguration GetConfiguration(DataServerClusterType clusterType)
        {
            return DataServerConfigurationBuilder.GetConfiguration(clusterType); 
        }
    }
}
