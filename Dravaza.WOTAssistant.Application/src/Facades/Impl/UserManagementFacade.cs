namespace Dravaza.WOTAssistant.Application.Facades.Impl
{
    #region
    using System;
    using System.Caching;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using Caliburn.Micro;
    using Tequila.Phone.Extensions;
    using Tequila.Phone.Infrastructure.Logging;
    using Dravaza.WOTAssistant.Domain;
    using Dravaza.WOTAssistant.Domain.Authentication;
    using Dravaza.WOTAssistant.Application.Infrastructure;
    using Tequila.Phone.Infrastructure.ObjectModel;
    using Dravaza.WOTAssistant.Application.Messages;
    using Dravaza.WOTAssistant.Application.Services;
    using Microsoft.Phone.Reactive;
    #endregion

    /// <summary>
    /// Represents UserManagementFacade
    /// </summary>
    public class UserManagementFacade : FacadeBase, IUserManagementFacade
    {
        #region Fields

        /// <summary>
        /// user account info reload interval
        /// </summary>
        private readonly TimeSpan _userAccountInfoTimeSpan = TimeSpan.FromHours(1);

        /// <summary>
        /// user public info statistics reload interval
        /// </summary>
        private readonly TimeSpan _userPublicInfoStatisticsTimeSpan = TimeSpan.FromHours(3);

        /// <summary>
        /// logger
        /// </summary>
        private readonly ILogger _log;

        /// <summary>
        /// authorization provider
        /// </summary>
        private readonly IAuthorizationProvider _authorizationProvider;

        /// <summary>
        /// observes authentication stream events
        /// </summary>
        private readonly IAuthenticationService _authenticationService;

        /// <summary>
        /// observes user management stream events
        /// </summary>
        private readonly IUserManagementService _userManagementService;

        /// <summary>
        /// observes user statistics stream events
        /// </summary>
        private readonly IUserStatisticsService _userStatisticsService;

        /// <summary>
        /// the disposable of authentication success observable
        /// </summary>
        private IDisposable _authenticationSuccess;

        /// <summary>
        /// the disposable of authentication canceled observable
        /// </summary>
        private IDisposable _authenticationCanceled;

        /// <summary>
        /// the disposable of authentication failure observable
        /// </summary>
        private IDisposable _authenticationFailure;

        /// <summary>
        /// the disposable of load user public info success observable
        /// </summary>
        private IDisposable _loadUserPublicInfoSuccess;

        /// <summary>
        /// the disposable of load user public info failure observable
        /// </summary>
        private IDisposable _loadUserPublicInfoFailure;

        /// <summary>
        /// the disposable of load user period statistics success observable
        /// </summary>
        private IDisposable _loadUserPeriodStatisticsSuccess;

        /// <summary>
        /// the disposable of load user period statistics failure observable
        /// </summary>
        private IDisposable _loadUserPeriodStatisticsFailure;

        /// <summary>
        /// the disposable of load user private account info success observable
        /// </summary>
        private IDisposable _loadUserPrivateAccountInfoSuccess;

        /// <summary>
        /// the disposable of load user private account info failure observable
        /// </summary>
        private IDisposable _loadUserPrivateAccountInfoFailure;
        
        /// <summary>
        /// user public info cache
        /// </summary>
        private readonly ICache<Int64, UserPublicInfo> _userPublicInfoCache;

        /// <summary>
        /// user private account info cache
        /// </summary>
        private readonly ICache<Int64, PrivateAccountInfo> _userPrivateAccountInfoCache;

        /// <summary>
        /// public info reload scheduled tasks
        /// </summary>
        private readonly Dictionary<Int64, IDisposable> _publicInfoScheduledTasks =
            new Dictionary<Int64, IDisposable>();

        /// <summary>
        /// authenticated user player private info scheduled task
        /// </summary>
        private IDisposable _privateAccountInfoReloadTask;

        /// <summary>
        ///  authenticated user player statistics scheduled task
        /// </summary>
        private IDisposable _publicInfoStatisticsReloadTask;
        
        #endregion  

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="UserManagementFacade"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="loggerFactory"> The logger factory.</param>
        /// <param name="authorizationProvider">The authorization service.</param>
        /// <param name="authenticationService">The authentication service.</param>
        /// <param name="userManagementService">The user management service.</param>
        /// <param name="userStatisticsService">The user statistics service.</param>
        /// <param name="userPublicInfoCache"> The user player public info cache.</param>
        /// <param name="userPrivateAccountInfoCache"> The user player private info cache.</param>
        public UserManagementFacade(
            IEventAggregator eventAggregator,
            ILoggerFactory loggerFactory,
            IAuthorizationProvider authorizationProvider,
            IAuthenticationService authenticationService,
            IUserManagementService userManagementService,
            IUserStatisticsService userStatisticsService,
            ICache<Int64, UserPublicInfo> userPublicInfoCache,
            ICache<Int64, PrivateAccountInfo> userPrivateAccountInfoCache)
            : base(eventAggregator)
        {
            // The six collaborators below are required and checked before any field is set, so a
            // failed check leaves no subscriptions behind. The event aggregator goes to the base
            // class, and the logger factory is optional and is not checked here.
            if (authenticationService == null)
            {
                throw new ArgumentNullException("authenticationService");
            }

            if (userManagementService == null)
            {
                throw new ArgumentNullException("userManagementService");
            }

            if (authorizationProvider == null)
            {
                throw new ArgumentNullException("authorizationProvider");
            }

            if (userStatisticsService == null)
            {
                throw new ArgumentNullException("userStatisticsService");
            }

            if (userPrivateAccountInfoCache == null)
            {
                throw new ArgumentNullException("userPrivateAccountInfoCache");
            }

            if (userPublicInfoCache == null)
            {
                throw new ArgumentNullException("userPublicInfoCache");
            }
            
            this._userPublicInfoCache = userPublicInfoCache;
            this._userPrivateAccountInfoCache = userPrivateAccountInfoCache;
            this._authorizationProvider = authorizationProvider;
            this._authenticationService = authenticationService;
            this._userManagementService = userManagementService;
            this._userStatisticsService = userStatisticsService;
            // A missing logger factory falls back to the default factory, so the facade can always
            // log caching and timer failures.
            this._log = (loggerFactory ?? new DefaultLoggerFactory()).Get(this.GetType());

            // The subscriptions are made only after every service and cache field is assigned,
            // because the handlers read those fields as soon as the services raise events.
            this.InitializeAuthenticationObservation();

            this.InitializeUserManagementObservation();

            this.InitializeLoadUserPeriodStatisticsObservation();
        }
        #endregion

        #region Observation
        /// <summary>
        /// initialize user management observations
        /// </summary>
        private void InitializeUserManagementObservation()
        {
            // observable load user public info success stream events          
            this._loadUserPublicInfoSuccess = Observable.FromEvent<EventArgs<IUserPublicInfo>>(
                h =>
                    {
                        // The handler is attached only when the observable is subscribed and
                        // detached when the subscription is disposed. Disposing the field
                        // therefore unhooks it from the service.
                        this._userManagementService.LoadUserPublicInfoCompleted += h;
                    },
             h =>
             {
                 this._userManagementService.LoadUserPublicInfoCompleted -= h;
             }).Subscribe(
                 evt =>
                 {
                     // This handler caches the profile first and then publishes. A listener that
                     // receives the message can therefore read the profile back through
                     // TryGetUserPublicInfo.
                     var userPublicInfo = evt.EventArgs.Data;

                     if (!this._userPublicInfoCache.TryPut(
                         userPublicInfo.AccountId, 
                         userPublicInfo as UserPublicInfo))
                     {
                         // A cache miss is only logged. The completed message below is still
                         // published, so listeners get the data even when it is not cached.
                         this._log.Write(Level.Warning, "Caching failed for type \"{0}\"!", userPublicInfo.GetType());   
                     }

                     // The error callback passed to Subscribe routes any exception thrown in this
                     // handler to the public info failure message. A bad result is then reported
                     // as a failure instead of being lost.
                     this.OnLoadUserPublicInfoCompleted(userPublicInfo);
                 },
                 this.OnLoadUserPublicInfoFailed);

            // observable load user public info failure stream events          
            this._loadUserPublicInfoFailure = Observable.FromEvent<ServiceErrorEventArgs>(
                h => this._userManagementService.LoadUserPublicInfoFailed += h,
                h => this._userManagementService.LoadUserPublicInfoFailed -= h)
                .Subscribe(
                evt => this.OnLoadUserPublicInfoFailed(evt.EventArgs.Error),
                this.OnLoadUserPublicInfoFailed);

            // observable load user private account info success stream events          
            this._loadUserPrivateAccountInfoSuccess = Observable.FromEvent<EventArgs<PrivateAccountInfo>>(
                h =>
                {
                    this._userManagementService.LoadUserPrivateAccountInfoCompleted += h;
                },
             h =>
             {
                 this._userManagementService.LoadUserPrivateAccountInfoCompleted -= h;
             }).Subscribe(
                 evt =>
                 {
                     // Same order as the public info handler: cache by account id, then publish,
                     // so later calls to LoadUserPrivateAccountInfoAsync are served from the
                     // cache.
                     var data = evt.EventArgs.Data;

                     if (!this._userPrivateAccountInfoCache.TryPut(data.AccountId, data))
                     {
                         this._log.Write(Level.Warning, "Caching failed for type \"{0}\"!", data.GetType());                        
                     }

                     // This is published even when caching failed. In that case the next request
                     // goes back to the service.
                     this.OnLoadUserPrivateAccountInfoCompleted(data);
                 },
                 this.OnLoadUserPrivateAccountInfoFailed);

            // observable load user private account info failure stream events          
            this._loadUserPrivateAccountInfoFailure = Observable.FromEvent<ServiceErrorEventArgs>(
                h => this._userManagementService.LoadUserPrivateAccountInfoFailed += h,
                h => this._userManagementService.LoadUserPrivateAccountInfoFailed -= h)
                .Subscribe(
                evt => this.OnLoadUserPrivateAccountInfoFailed(evt.EventArgs.Error),
                this.OnLoadUserPrivateAccountInfoFailed);
        }

        /// <summary>
        /// initialize authentication observations
        /// </summary>
        private void InitializeAuthenticationObservation()
        {
            // observable authentication canceled stream events          
            this._authenticationCanceled = Observable.FromEvent<EventArgs<Credentials>>(
              h => this._authenticationService.AuthenticationCanceled += h,
              h => this._authenticationService.AuthenticationCanceled -= h).Subscribe(
              evt =>
              {
              },
              this.OnAuthenticationFailed);

            // observable authentication success stream events          
            this._authenticationSuccess = Observable.FromEvent<EventArgs<Session>>(
              h => this._authenticationService.AuthenticationCompleted += h,
              h => this._authenticationService.AuthenticationCompleted -= h).Subscribe(
              evt =>
              {
                  // A session counts as usable only when it has a non-empty access token,
                  // credentials and details. The rest of the facade reads Details.AccountId and
                  // UserCredentials.Domain from it.
                  var authenticationResult = evt.EventArgs.Data;

                  if (authenticationResult == null || 
                      string.IsNullOrEmpty(authenticationResult.AccessToken) || 
                      authenticationResult.UserCredentials == null ||
                      authenticationResult.Details == null)
                  {
                      // An incomplete session is reported as an authentication failure with a null
                      // exception, and nothing is signed in.
                      this.OnAuthenticationFailed(null);
                      return;
                  }

                  // store authentication token
                  // ReSharper disable PossibleNullReferenceException
                  this._authorizationProvider.SignIn(authenticationResult);

                  // load user public info                  
                  var accountId = authenticationResult.Details.AccountId;
                  
                  // After sign-in the public profile is requested only when it is not cached
                  // already. A cached profile is kept as it is, and only the tracking timer
                  // refreshes it.
                  if (!this._userPublicInfoCache.Contains(accountId))
                  {
                      // This goes through the internal loader, which skips ids of zero or less. A
                      // session whose account id is not positive therefore signs in without
                      // loading a profile.
                      this.LoadPublicUserInfoAsyncInternal(accountId);               
                  }
                  // ReSharper restore PossibleNullReferenceException
              },
              this.OnAuthenticationFailed);

            // observable authentication failure stream events          
            this._authenticationFailure =
                Observable.FromEvent<ServiceErrorEventArgs<Session>>(
                    h => this._authenticationService.AuthenticationFailed += h,
                    h => this._authenticationService.AuthenticationFailed -= h).Subscribe(
                evt => this.OnAuthenticationFailed(evt.EventArgs.Error),
                this.OnAuthenticationFailed);
        }

        /// <summary>
        /// initialize load user period statistics observations
        /// </summary>
        private void InitializeLoadUserPeriodStatisticsObservation()
        {
            // observable load user period statistics success stream events          
            this._loadUserPeriodStatisticsSuccess = Observable.FromEvent<EventArgs<IUserPublicInfoStatistics>>(
                h => this._userStatisticsService.GetUserPeriodStatisticsCompleted += h,
                h => this._userStatisticsService.GetUserPeriodStatisticsCompleted -= h).Subscribe(
                evt =>
                    {
                        // A null result is treated like a service failure, so the silent
                        // statistics failure message is sent instead of a completed one.
                        var statisticsResult = evt.EventArgs.Data;

                        if (statisticsResult == null)
                        {
                            this.OnLoadUserPeriodStatisticsFailed(null);
                            return;
                        }

                        // Statistics are cached in the service's own cache, keyed by account id.
                        // LoadUserPeriodStatisticsAsync reads that cache before calling the
                        // service.
                        if (!this._userStatisticsService.UserPublicInfoStatisticsCache.TryPut(statisticsResult.AccountId, statisticsResult as UserPublicInfoStatistics))
                        {
                            this._log.Write(Level.Warning, "Caching failed for type \"{0}\"!", statisticsResult.GetType());   
                        }

                        this.OnLoadUserPeriodStatisticsCompleted(statisticsResult);
                    },
                this.OnLoadUserPeriodStatisticsFailed);

            // observable load user period statistics failure stream events          
            this._loadUserPeriodStatisticsFailure = Observable.FromEvent<ServiceErrorEventArgs>(
                h => this._userStatisticsService.GetUserPeriodStatisticsFailed += h,
                h => this._userStatisticsService.GetUserPeriodStatisticsFailed -= h).Subscribe(
                data => this.OnLoadUserPeriodStatisticsFailed(data.EventArgs.Error),
                this.OnLoadUserPeriodStatisticsFailed);
        }
        #endregion

        #region Observation implementation
        /// <summary>
        /// called when user public info loading request succeeded
        /// </summary>
        private void OnLoadUserPublicInfoCompleted(IMember userPublicInfo)
        {
            // The cluster comes from the current session's credentials, not from the loaded
            // profile. This needs a signed-in session even when the profile comes from the cache.
            var cluster = AuthenticatedUserSession.UserCredentials.Domain;

            var nickname = userPublicInfo.NickName;

            this.Event.Publish(new LoadUserPublicInfoCompletedMessage
            {
                AccountId = userPublicInfo.AccountId,
                Nickname = nickname,
                Cluster = cluster
            });
        }

        /// <summary>
        /// called when user statistics loading request succeeded
        /// </summary>
        private void OnLoadUserPeriodStatisticsCompleted(IUserPublicInfoStatistics statisticsResult)
        {
            // Cached and freshly loaded statistics both reach listeners through this one message,
            // so listeners cannot tell the two apart.
            this.Event.Publish(new LoadUserPublicInfoStatisticsCompletedMessage
            {
                Statistics = statisticsResult,
            });
        }
        #endregion

        #region IUserManagementFacade implementation
       /// <summary>
        /// Gets the authenticated user account id
        /// </summary>
        public Int64 AuthenticatedUserAccountId
        {
            get
            {
                // This returns 0 when there is no provider, session or details. The load methods
                // treat any id of zero or less as "nothing to load".
                return this._authorizationProvider == null ||
                   this._authorizationProvider.Current == null ||
                   this._authorizationProvider.Current.Details == null ? 
                   default(Int64) : 
                   this._authorizationProvider.Current.Details.AccountId;
            }
        }

        /// <summary>
        /// gets authenticated user details
        /// </summary> 
        public SessionDetails AuthenticatedUserInfo
        {
            [DebuggerStepThrough]
            get
            {
                // This reads Details from the current session without a null check, so it needs a
                // signed-in session.
                return this.AuthenticatedUserSession.Details;
            }
        }

        /// <summary>
        /// gets authenticated user session
        /// </summary> 
        public Session AuthenticatedUserSession
        {
            [DebuggerStepThrough]
            get
            {
                return this._authorizationProvider.Current;
            }
        }
        
        /// <summary>
        /// returns value indicated that authenticated user public info subset exists in cache
        /// </summary>
        /// <returns>value indicated that authenticated user public info exists in cache / false otherwise</returns>        
        public bool HasAuthenticatedUserPublicInfo
        {
            get
            {
                // The id comes from the provider's current public info, not from the session
                // details that AuthenticatedUserAccountId uses.
                var userAccountId = this._authorizationProvider.GetCurrentUserPublicInfo().AccountId;

                return this._userPublicInfoCache.Contains(userAccountId);
            }
        }

        /// <summary>
        /// try to get authenticated user public info info from public info cache / bool indicated that the value was obtained
        /// </summary>
        /// <param name="info">bool indicated that the value was obtained / null otherwise</param>
        public bool TryGetAuthenticatedUserPublicInfo(
            out UserPublicInfo info)
        {
            var userAccountId = this._authorizationProvider.GetCurrentUserPublicInfo().AccountId;

            return this._userPublicInfoCache.TryGet(userAccountId, out info);
        }            

        /// <summary>
        /// authenticates user using available cluster resources
        /// </summary>
        /// <param name="credentials">user authentication credentials object</param>
        public void AuthenticateUserAsync(Credentials credentials)
        {
            try
            {
                // Failures normally come back through the AuthenticationFailed event. Only a
                // ServiceException thrown while starting the request is handled here.
                this._authenticationService.Authenticate(credentials);
            }
            catch (ServiceException error)
            {
                this._log.Write(Level.Error, error);

                // A synchronous failure publishes the same message as an asynchronous one, so
                // listeners need only one failure path.
                this.PublishServiceFailureEvent<AuthenticationFailedMessage>(error, FailureMessageMode.Normal);
            }
        }
        
        /// <summary>
        /// try to get item from public info cache / bool indicating that the value was obtained
        /// </summary>
        /// <param name="userKey"> The user key.</param>
        /// <param name="info"> The info.</param> 
        /// <returns> bool indicating that the value was obtained / false otherwise</returns>
        public bool TryGetUserPublicInfo(
            Int64 userKey,
            out UserPublicInfo info)
        {
            return this._userPublicInfoCache.TryGet(userKey, out info);
        }        

        /// <summary>
        /// Checks whether the account id belongs to the authenticated user
        /// </summary>
        /// <param name="accountId"> The account id.</param>
        public bool IsAuthenticatedUserAccountId(Int64 accountId)
        {
            // This compares against the current session's details. Tracking decisions for the
            // per-session timers depend on this result.
            return this.AuthenticatedUserInfo.AccountId == accountId;
        }

        /// <summary>
        /// loads user public info asynchronously
        /// </summary>
        public void LoadPublicUserInfoAsync(Int64 accountId)
        {
            UserPublicInfo info;

            // A cache hit is answered at once through the same completed message as a service
            // result. No request is made and the cache entry is not refreshed.
            if (this.TryGetUserPublicInfo(accountId, out info))
            {
                this.OnLoadUserPublicInfoCompleted(info);

                return;
            }

            this.LoadPublicUserInfoAsyncInternal(accountId);
        }

        /// <summary>
        /// loads public user info asynchronously
        /// </summary>
        /// <param name="accountId"> The account id.</param>
        /// <param name="exceptionsWhoCaresMode"> The exceptions Who Cares Mode.</param>
        private void LoadPublicUserInfoAsyncInternal(Int64 accountId, bool exceptionsWhoCaresMode = false)
        {
            // Ids of zero or less, including the 0 returned when nobody is signed in, are dropped
            // silently with no completed or failed message.
            if (accountId <= 0)
            {
                return;
            }

            // The request carries the current session. With exceptionsWhoCaresMode set to true, as
            // the timers do, the call is passed that flag on every reload.
            this._userManagementService.LoadUserPublicInfo(
                this.AuthenticatedUserSession,
                accountId,
                exceptionsWhoCaresMode);
        }

        /// <summary>
        /// loads user period statistics asynchronously
        /// </summary>
        public void LoadUserPeriodStatisticsAsync(Int64 accountId)
        {
            // Same rule as the public info loader: an id of zero or less produces no request and
            // no message.
            if (accountId <= 0)
            {
                return;
            }

            // Contains is checked before TryGet, so the value read from the cache is the one that
            // is published.
            if (this._userStatisticsService.UserPublicInfoStatisticsCache.Contains(accountId))
            {
                UserPublicInfoStatistics info;

                this._userStatisticsService.UserPublicInfoStatisticsCache.TryGet(accountId, out info);

                this.OnLoadUserPeriodStatisticsCompleted(info);

                return;
            }

            this.LoadUserPublicInfoStatisticsAsyncInternal(accountId);
        }

        /// <summary>
        /// loads user public info statistics
        /// </summary>
        /// <param name="accountId">The player id.</param>
        /// <param name="exceptionsWhoCaresMode">exceptions Who Cares Mode.</param>
        private void LoadUserPublicInfoStatisticsAsyncInternal(Int64 accountId, bool exceptionsWhoCaresMode = false)
        {
            // The statistics request is scoped to the cluster of the signed-in user, whatever
            // account id is asked for.
            this._userStatisticsService.GetUserPeriodStatistics(
                accountId, 
                this.AuthenticatedUserSession.UserCredentials.Domain, 
                exceptionsWhoCaresMode);
        }

        /// <summary>
        /// loads user private account info asynchronously
        /// </summary>
        public void LoadUserPrivateAccountInfoAsync(Int64 accountId)
        {
            // Same rule here: an id of zero or less produces no request and no message.
            if (accountId <= 0)
            {
                return;
            }

            if (this._userPrivateAccountInfoCache.Contains(accountId))
            {
                PrivateAccountInfo accountInfo;

                // The private info comes from the cache and is published through the same
                // completed message as a service result.
                this._userPrivateAccountInfoCache.TryGet(accountId, out accountInfo);

                this.OnLoadUserPrivateAccountInfoCompleted(accountInfo);

                return;
            }

            this.LoadUserPrivateAccountInfoInternal(accountId);
        }

        /// <summary>
        /// loads user private info data
        /// </summary>
        /// <param name="accountId"> The player id.</param>
        /// <param name="exceptionsWhoCaresMode">exceptions Who Cares Mode.</param>
        private void LoadUserPrivateAccountInfoInternal(Int64 accountId, bool exceptionsWhoCaresMode = false)
        {
            // Private info is always requested with the signed-in session, whichever account id is
            // passed.
            this._userManagementService.LoadUserPrivateAccountInfo(
                this.AuthenticatedUserSession, 
                accountId,
                exceptionsWhoCaresMode);
        }

        /// <summary>
        /// This publishes private account info, whether it came from the cache or from the service.
        /// </summary>
        private void OnLoadUserPrivateAccountInfoCompleted(PrivateAccountInfo data)
        {
            this.Event.Publish(new LoadUserPrivateAccountInfoCompletedMessage { AccountInfo = data });
        }

        /// <summary>
        /// adds user account to information tracking context
        /// </summary>
        public void AddUserAccountToTracking(Int64 accountId)
        {
            // Tracking the same id twice is ignored. The first set of timers keeps running and no
            // second timer is created.
            if (this._publicInfoScheduledTasks.ContainsKey(accountId))
            {
                return;
            }
            
            // user public info reload history task
            this._publicInfoScheduledTasks.Add(
                accountId,
                new RepeatableTask(
                    this._userAccountInfoTimeSpan,
                    Scheduler.ThreadPool,
                    x => this.LoadPublicUserInfoAsyncInternal(accountId, true),
                    ex => this._log.Write(Level.Error, ex)));

            // Private info and statistics timers exist only for the signed-in account. Private
            // info reloads every hour and statistics every three hours, which is 24 and 8 reloads
            // a day.
            if (this.IsAuthenticatedUserAccountId(accountId))
            {
                // Timers left from an account signed in before are stopped before they are
                // replaced.
                if (this._privateAccountInfoReloadTask != null)
                {
                    this._privateAccountInfoReloadTask.Dispose();
                }

                if (this._publicInfoStatisticsReloadTask != null)
                {
                    this._publicInfoStatisticsReloadTask.Dispose();
                }

                // user private info reload task
                this._privateAccountInfoReloadTask = new RepeatableTask(
                    this._userAccountInfoTimeSpan,
                    Scheduler.NewThread,
                    x => this.LoadUserPrivateAccountInfoInternal(accountId, true),
                    ex => this._log.Write(Level.Error, ex));

                // user public info statistics reload task
                this._publicInfoStatisticsReloadTask = new RepeatableTask(
                    this._userPublicInfoStatisticsTimeSpan,
                    Scheduler.NewThread,
                    x => this.LoadUserPublicInfoStatisticsAsyncInternal(accountId, true),
                    ex => this._log.Write(Level.Error, ex));                
            }
        }

        /// <summary>
        /// removes user account to information tracking context
        /// </summary>
        public void RemoveUserAccountToTracking(Int64 accountId)
        {
            // The timer is disposed before it is removed, so it stops firing. Removing an id that
            // is not tracked does nothing.
            if (this._publicInfoScheduledTasks.ContainsKey(accountId))
            {
                var task = this._publicInfoScheduledTasks[accountId];
                
                task.Dispose();

                this._publicInfoScheduledTasks.Remove(accountId);
            }

            // The per-session timers stop only when the id matches the current session. They are
            // nulled so that a later add or Dispose starts from a clean state.
            if (this.IsAuthenticatedUserAccountId(accountId))
            {
                if (this._privateAccountInfoReloadTask != null)
                {
                    this._privateAccountInfoReloadTask.Dispose();

                    this._privateAccountInfoReloadTask = null;
                }

                if (this._publicInfoStatisticsReloadTask != null)
                {
                    this._publicInfoStatisticsReloadTask.Dispose();

                    this._publicInfoStatisticsReloadTask = null;
                }
            }
        }
        #endregion

        #region Exception handlers
        /// <summary>
        /// handles user period statistics loading request failure
        /// </summary>
        private void OnLoadUserPeriodStatisticsFailed(Exception exception)
        {
            // Statistics failures use silent mode, while the other failures use normal mode.
            this.PublishServiceFailureEvent<LoadUserPublicInfoStatisticsFailedMessage>(
                exception,
                FailureMessageMode.Silent);
        }

        /// <summary>
        /// handles user public info loading request failure
        /// </summary>
        private void OnLoadUserPublicInfoFailed(Exception exception)
        {
            // This handles both the failure event and exceptions raised inside the success
            // handler.
            this.PublishServiceFailureEvent<LoadUserPublicInfoFailedMessage>(
                exception,
                FailureMessageMode.Normal);
        }

        /// <summary>
        /// handles user private account info loading request failure
        /// </summary>
        private void OnLoadUserPrivateAccountInfoFailed(Exception exception)
        {
            this.PublishServiceFailureEvent<LoadUserPrivateAccountInfoFailedMessage>(
                exception,
                FailureMessageMode.Normal);
        }

        /// <summary>
        /// handles authentication request failure
        /// </summary>
        private void OnAuthenticationFailed(Exception exception)
        {
            // This is also reached with a null exception when a completed session is incomplete.
            this.PublishServiceFailureEvent<AuthenticationFailedMessage>(exception, FailureMessageMode.Normal);
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Dispose irresource allocated
        /// </summary>
        /// <param name="disposing">an indication wether Dispose() was called by client code of by GC</param>
        protected override void Dispose(bool disposing)
        {
            // Managed subscriptions and timers are released only on an explicit Dispose. The base
            // class is called in either case.
            if (disposing)
            {
                // cleanup publicInfoScheduledTasks
                foreach (var scheduledTask in this._publicInfoScheduledTasks.Values)
                {
                    scheduledTask.Dispose();
                }

                // Clearing after disposal means a second Dispose finds no timers to dispose again.
                this._publicInfoScheduledTasks.Clear();
                
                // dispose observables subscriptions
                if (this._authenticationSuccess != null)
                {
                    // Each field is nulled after disposal, so calling Dispose more than once is
                    // harmless.
                    this._authenticationSuccess.Dispose();

                    this._authenticationSuccess = null;
                }

                if (this._authenticationCanceled != null)
                {
                    this._authenticationCanceled.Dispose();

                    this._authenticationCanceled = null;
                }

                if (this._authenticationFailure != null)
                {
                    this._authenticationFailure.Dispose();

                    this._authenticationFailure = null;
                }

                if (this._loadUserPublicInfoSuccess != null)
                {
                    this._loadUserPublicInfoSuccess.Dispose();

                    this._loadUserPublicInfoSuccess = null;
                }

                if (this._loadUserPublicInfoFailure != null)
                {
                    this._loadUserPublicInfoFailure.Dispose();

                    this._loadUserPublicInfoFailure = null;
                }

                if (this._loadUserPeriodStatisticsSuccess != null)
                {
                    this._loadUserPeriodStatisticsSuccess.Dispose();

                    this._loadUserPeriodStatisticsSuccess = null;
                }

                if (this._loadUserPeriodStatisticsFailure != null)
                {
                    this._loadUserPeriodStatisticsFailure.Dispose();

                    this._loadUserPeriodStatisticsFailure = null;
                }

                if (this._loadUserPrivateAccountInfoSuccess != null)
                {
                    this._loadUserPrivateAccountInfoSuccess.Dispose();

                    this._loadUserPrivateAccountInfoSuccess = null;
                }

                if (this._loadUserPrivateAccountInfoFailure != null)
                {
                    this._loadUserPrivateAccountInfoFailure.Dispose();

                    this._loadUserPrivateAccountInfoFailure = null;
                }
                
                // The per-session timers are stopped here too, in case the account was never
                // removed from tracking.
                if (this._privateAccountInfoReloadTask != null)
                {
                    this._privateAccountInfoReloadTask.Dispose();

                    this._privateAccountInfoReloadTask = null;
                }

                if (this._publicInfoStatisticsReloadTask != null)
                {
                    this._publicInfoStatisticsReloadTask.Dispose();

                    this._publicInfoStatisticsReloadTask = null;
                }
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
