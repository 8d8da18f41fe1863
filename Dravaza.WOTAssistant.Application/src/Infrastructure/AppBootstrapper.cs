/*
 * Sets up the phone app's dependency container and event aggregator, and handles app lifecycle
 * events plus a few app-wide messages. ConfigureContainer registers the sessions, the sharing
 * authorization sessions built from the class constants, the logger factory, the caches, the
 * services and the view models. Every object resolved through the GetInstance override gets the
 * aggregator, the navigation service or a logger, depending on the interfaces it implements.
 * SubscribeInstance and UnsubscribeInstance attach objects to the aggregator and hook screens up
 * to the system tray progress indicator. The bootstrapper subscribes itself on launch and
 * activation and unsubscribes on deactivation and exit; in between it handles logout and
 * notify-message requests.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Navigation;
using System.Caching;
using Caliburn.Micro;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Tequila.Phone.Infrastructure.Logging;
using Tequila.Phone.Sharing;
using Tequila.Phone.Sharing.Facebook;
using Tequila.Phone.Sharing.Twitpic;
using Tequila.Phone.Sharing.Twitter;
using Dravaza.WOTAssistant.Application.EventHandlers;
using Dravaza.WOTAssistant.Application.Facades;
using Dravaza.WOTAssistant.Application.Facades.Impl;
using Dravaza.WOTAssistant.Application.Messages;
using Dravaza.WOTAssistant.Application.Services;
using Dravaza.WOTAssistant.Application.Services.Impl;
using Dravaza.WOTAssistant.Application.ViewModels;
using Dravaza.WOTAssistant.Application.ViewModels.Profile;
using Dravaza.WOTAssistant.OMAS.Authorization;
using Dravaza.WOTAssistant.Core.DataAccess;
using Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage;
using Dravaza.WOTAssistant.Core.DataAccess.Service;
using Dravaza.WOTAssistant.Core.Diagnostics;
using Dravaza.WOTAssistant.Core.Security;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;

namespace Dravaza.WOTAssistant.Application.Infrastructure
{
    /// <summary>
    /// Handles three message types, but only while subscribed to the aggregator: from OnLaunch or
    /// OnActivate until OnDeactivate or OnExit.
    /// </summary>
    public sealed class AppBootstrapper : ApplicationBootstrapper,
        IHandle<LogoutMessage>,
        IHandle<GetNotifyMessagesStartMessage>,
        IHandle<ContinueShowingNotifyMessages>
    {
        /// <summary>
        /// The Twitter consumer key and secret are used by both the Twitpic and the Twitter
        /// authorization sessions.
        /// </summary>
        private const string TwitterConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
        private const string TwitterConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
        private const string TwitterAccessTokenKey = "YOUR_TWITTER_ACCESS_TOKEN_KEY";
        private const string TwitterAccessTokenSecret = "YOUR_TWITTER_ACCESS_TOKEN_SECRET";
        private const string TwitpicApiKey = "YOUR_TWITPIC_API_KEY";

        private const string FacebookAppId = "YOUR_FACEBOOK_APP_ID";
        private const string FacebookAppSecret = "YOUR_FACEBOOK_APP_SECRET";

        /// <summary>
        /// Both UI handlers are subscribed to the aggregator and also registered as fixed
        /// instances, so resolving either type returns the same subscribed object.
        /// </summary>
        protected override void RegisterCustomHorizontalServices(PhoneContainer container)
        {
            var uiNotifyHandler = new UINotificationsEventHandler();
            var uiNotifyMessagesHandler = new UINotifyMessagesEventHandler(EventAggregator);
            EventAggregator.Subscribe(uiNotifyHandler);
            EventAggregator.Subscribe(uiNotifyMessagesHandler);
            container.RegisterInstance(typeof(UINotificationsEventHandler), null, uiNotifyHandler);
            container.RegisterInstance(typeof(UINotifyMessagesEventHandler), null, uiNotifyMessagesHandler);
        }

        /// <summary>
        /// Singleton registrations share one instance for the app's lifetime. PerRequest
        /// registrations produce a fresh instance on every resolution.
        /// </summary>
        protected override void ConfigureContainer(PhoneContainer container)
        {
            container.Singleton<SearchSession>();
            container.Singleton<ComparisionSession>();
            container.Singleton<ShowNotifyMessageSession>();

            // Twitpic needs the Twitter consumer credentials plus a preset access token pair,
            // while the Twitter session only needs the consumer pair and a callback.
            var twitpicSession = new TwitpicAuthorizationSession
            {
                ConsumerKey = TwitterConsumerKey,
                ConsumerSecret = TwitterConsumerSecret,
                AccessTokenKey = TwitterAccessTokenKey,
                AccessTokenSecret = TwitterAccessTokenSecret,
                ApiKey = TwitpicApiKey
            };

            container.RegisterInstance(typeof(TwitpicAuthorizationSession), null, twitpicSession);

            var twitterSession = new TwitterAuthorizationSession
            {
                CallbackUrl = "http://assistant.example",
                ConsumerKey = TwitterConsumerKey,
                ConsumerSecret = TwitterConsumerSecret
            };
            container.RegisterInstance(typeof(TwitterAuthorizationSession), null, twitterSession);


            var facebookSession = new FacebookAuthorizationSession
            {
                AppId = FacebookAppId,
                AppSecret = FacebookAppSecret
            };
            container.RegisterInstance(typeof(FacebookAuthorizationSession), null, facebookSession);


            // LoggerFactory is assigned here, and the GetInstance override reads it for
            // ILoggerHost objects. Any resolution through that override before this line would
            // find it null.
            LoggerFactory = new DefaultLoggerFactory();
            container.RegisterInstance(typeof(ILoggerFactory), null, LoggerFactory);

            container.Singleton<ICache<long, UserPublicInfo>, InMemoryCache<long, UserPublicInfo>>();
            container.Singleton<ICache<long, PrivateAccountInfo>, InMemoryCache<long, PrivateAccountInfo>>();
            container.Singleton<ICache<long, UserPublicInfoStatistics>, InMemoryCache<long, UserPublicInfoStatistics>>();
            container.Singleton<IAuthorizationProvider, AuthorizationProvider>();
            container.Singleton<INetworkManager, DebugNetworkManager>();
            container.Singleton<INotificationManager, NotificationManager>();
            // Resolves the notification manager straight away, so it is built during configuration
            // instead of on first use. This is the container's own GetInstance, not the override
            // below, so no aggregator, navigator or logger injection is applied to it.
            container.GetInstance(typeof(INotificationManager), null);
            container.Singleton<ITokenHashProvider, SHA1TokenHashProvider>();
            container.Singleton<IDataServer, RemoteDataServerProxy>();
            container.Singleton<IApplicationConfigurationManager, ApplicationConfigurationManager>();
            container.Singleton<IAuthenticationService, AuthenticationService>();
            container.Singleton<IUserManagementService, UserManagementService>();
            container.Singleton<IUserStatisticsService, UserStatisticsService>();
            container.Singleton<INotifyMessagesService, NotifyMessagesService>();
            container.Singleton<IIsolatedStorageRepositoryFactory, IsolatedStorageRepositoryFactory>();
            container.Singleton<IUserManagementFacade, UserManagementFacade>();
            container.Singleton<IUserSearchHistoryFacade, UserSearchHistoryFacade>();
            container.Singleton<IUsersSearchService, UsersSearchService>();
            container.Singleton<INewsService, NewsService>();
            container.Singleton<ISettingsService, EncryptedRepository>();
            container.Singleton<IFileStorageManager, FileRepository>();
            container.Singleton<IShareServiceFactory, ShareServiceFactory>();
            container.Singleton<LoginPageViewModel>();
            container.Singleton<AboutPageViewModel>();
            container.Singleton<MainPageViewModel>();
            // Profile and comparison pages get a new view model on each navigation, so no state
            // carries over between visits.
            container.PerRequest<IProfilePageViewModel, ProfilePageViewModel>();
            // Fully qualified because another ProfilePageViewModel type is in scope through the
            // ViewModels.Profile namespace.
            container.PerRequest<ViewModels.ProfileComparision.ProfilePageViewModel>();
            container.Singleton<FavouritePageViewModel>();
            container.PerRequest<CompareUserSelectPageViewModel>();
            container.Singleton<SearchUsersPageViewModel>();
            container.Singleton<OAuthPageViewModel>();
            container.Singleton<SharingOptionsPageViewModel>();
            container.Singleton<NewsPageViewModel>();
            container.PerRequest<NewsItemPageViewModel>();
        }

        #region App LifeCircle

        /// <summary>
        /// Set in ConfigureContainer and used by GetInstance to give each ILoggerHost a logger
        /// keyed by its concrete type.
        /// </summary>
        private DefaultLoggerFactory LoggerFactory { get; set; }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            base.OnStartup(sender, e);
        }

        protected override void OnLaunch(object sender, LaunchingEventArgs e)
        {
            base.OnLaunch(sender, e);
            // The bootstrapper only starts receiving its messages once launch completes.
            EventAggregator.Subscribe(this);
        }

        protected override void OnClose(object sender, ClosingEventArgs e)
        {
            base.OnClose(sender, e);
        }

        protected override void OnExit(object sender, System.EventArgs e)
        {
            EventAggregator.Unsubscribe(this);
            base.OnExit(sender, e);
        }

        protected override void OnActivate(object sender, ActivatedEventArgs e)
        {
            // True means the process stayed dormant. False means it was rebuilt after tombstoning
            // and in-memory state is gone.
            App.IsFromDormantState = e.IsApplicationInstancePreserved;
            App.IsReactivated = true;
            base.OnActivate(sender, e);
            EventAggregator.Subscribe(this);
            // The message is handled directly rather than published. ChangeIsBusy is set only
            // after tombstoning, which makes Handle publish NotifyServiceIsBusyMessage before
            // showing the messages again.
            var message = new ContinueShowingNotifyMessages();
            if (!e.IsApplicationInstancePreserved)
            {
                message.ChangeIsBusy = true;
            }
            Handle(message);
        }

        protected override void OnDeactivate(object sender, DeactivatedEventArgs e)
        {
            base.OnDeactivate(sender, e);
            // Unsubscribed here and re-subscribed in OnActivate, so no message is handled while
            // the app is in the background.
            EventAggregator.Unsubscribe(this);
        }

        #endregion

        #region SubscribeInstance
        /// <summary>
        /// Injects by interface after resolution, so one object can receive the aggregator, the
        /// navigation service and a logger together. This applies only to calls made through this
        /// override, not to direct Container.GetInstance calls.
        /// </summary>
        protected override object GetInstance(Type service, string key)
        {
            var instance = base.GetInstance(service, key);

            if (instance is IPublisherSubscriber)
                (instance as IPublisherSubscriber).Event = EventAggregator;
            if (instance is INavigator)
                (instance as INavigator).NavigationService = NavigationService;
            if (instance is ILoggerHost)
                (instance as ILoggerHost).Logger = LoggerFactory.Get(instance.GetType());

            return instance;
        }

        protected override void SubscribeInstance(object obj)
        {
            // IEventHandler objects are excluded, and so are IPublisherSubscriber objects, which
            // get the aggregator through their Event property in GetInstance instead.
            if (obj is IHandle && !(obj is EventHandlers.IEventHandler) 
                && !(obj is IPublisherSubscriber))
            {
                EventAggregator.Subscribe(obj);
            }

            // Each screen's activation refreshes the tray progress indicator. Screens that are
            // IBusinessProvider also refresh it whenever their busy state changes.
            if (obj is IScreen)
            {
                var screen = obj as IScreen;
                screen.Activated += OnScreenActivated;
                screen.Deactivated += OnScreenDeactivated;

                if (screen is IBusinessProvider)
                {
                    (screen as IBusinessProvider).BusinessStateChanged += OnScreenBusinessStateChanged;
                }
            }
        }

        protected override void UnsubscribeInstance(object obj)
        {
            // Unlike SubscribeInstance, this condition does not exclude IPublisherSubscriber
            // objects.
            if (obj is IHandle && !(obj is EventHandlers.IEventHandler))
            {
                EventAggregator.Unsubscribe(obj);
            }
            if (obj is IScreen)
            {
                var screen = obj as IScreen;
                // These handlers must be detached with the same delegates attached in
                // SubscribeInstance so the bootstrapper stops referencing the screen.
                screen.Activated -= OnScreenActivated;
                screen.Deactivated -= OnScreenDeactivated;

                if (screen is IBusinessProvider)
                {
                    (screen as IBusinessProvider).BusinessStateChanged -= OnScreenBusinessStateChanged;
                }
            }
        }

        protected override PhoneApplicationFrame CreatePhoneApplicationFrame()
        {
            // A TransitionFrame is used as the root frame so pages can play toolkit page
            // transitions.
            return new TransitionFrame();
        }

        protected override void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            // Shows the progress indicator at the start of every navigation. It stays visible
            // until an activated IBusinessProvider screen reports IsBusy false.
            Execute.OnUIThread(() =>
                                   {
                                       UpdateSystemTrayProgressIndicatorVisibility(true);
                                   });
            base.OnNavigating(sender, e);
        }

        protected override bool TryHandleUnhandledException(Exception exception)
        {
            // Subscribers can mark the message Handled. The base handling runs only when none did,
            // because the || short-circuits.
            var message = new UnhandledExceptionMessage(exception);
            EventAggregator.Publish(message);
            return message.Handled || base.TryHandleUnhandledException(exception);
        }


        #endregion

        #region Handlers

        #region Common
        private static void OnScreenBusinessStateChanged(object sender, System.EventArgs<bool> e)
        {
            // A sender that is not an IBusinessProvider becomes null and is ignored by the update
            // method.
            UpdateSystemTrayProgressIndicatorVisibility(sender as IBusinessProvider);
        }

        private void OnScreenActivated(object sender, ActivationEventArgs e)
        {
            UpdateSystemTrayProgressIndicatorVisibility(sender as IBusinessProvider);
        }

        private void OnScreenDeactivated(object sender, DeactivationEventArgs e)
        {

        }

        /// <summary>
        /// Resolves the notify service from the container on each call and does nothing if it
        /// cannot be resolved.
        /// </summary>
        private void ShowNotifyMessages(bool wasInitialized)
        {
            var srv = Container.GetInstance(typeof(INotifyMessagesService), null)
                as INotifyMessagesService;
            if (srv != null)
            {
                srv.ShowAllNotifyMessages(wasInitialized);
            }
        }
        #endregion

        #region System Tray Infrastructure

        /// <summary>
        /// Reads IsBusy on the calling thread, then sets visibility on the UI thread. For example,
        /// a screen going busy from a background callback shows the indicator via the dispatcher.
        /// </summary>
        private static void UpdateSystemTrayProgressIndicatorVisibility(IBusinessProvider sender)
        {
            if (sender == null)
            {
                return;
            }

            var isVisible = sender.IsBusy;

            Execute.OnUIThread(() =>
            {
                UpdateSystemTrayProgressIndicatorVisibility(isVisible);
            });
        }

        /// <summary>
        /// Updates the system tray progress indicator visibility.
        /// </summary>
        /// <param name="isVisible">if set to <c>true</c> [is visible].</param>
        private static void UpdateSystemTrayProgressIndicatorVisibility(bool isVisible)
        {
            try
            {
                // Skips the update when there is no root visual yet or no progress indicator is
                // set. Any exception raised while touching the tray is swallowed, so a visibility
                // update never propagates an error.
                if (System.Windows.Application.Current.RootVisual != null &&
                    SystemTray.ProgressIndicator != null)
                {
                    SystemTray.ProgressIndicator.IsVisible = isVisible;
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Logout Message Handler
        /// <summary>
        /// Logout resolves each dependency through the GetInstance override, then signs out, clears
        /// all three per-account caches and resets the comparison selection. Because these are
        /// singletons, the shared instances themselves are reset.
        /// </summary>
        public void Handle(LogoutMessage message)
        {
            //Authorization
            var authorizationProvider = GetInstance(typeof(IAuthorizationProvider), null) as IAuthorizationProvider;
            if (authorizationProvider != null)
            {
                authorizationProvider.SignOut();
            }

            //Caches
            var publicUserInfoCache = GetInstance(typeof(ICache<long, UserPublicInfo>), null) as ICache<long, UserPublicInfo>;
            if (publicUserInfoCache != null)
            {
                publicUserInfoCache.Clear();
            }

            var privateAccountInfoCache =
                GetInstance(typeof(ICache<long, PrivateAccountInfo>), null) as ICache<long, PrivateAccountInfo>;
            if (privateAccountInfoCache != null)
            {
                privateAccountInfoCache.Clear();
            }

            var publicUserInfoStatCache =
                GetInstance(typeof(ICache<long, UserPublicInfoStatistics>), null) as ICache<long, UserPublicInfoStatistics>;
            if (publicUserInfoStatCache != null)
            {
                publicUserInfoStatCache.Clear();
            }

            //Comparision
            var comparisionSession = GetInstance(typeof(ComparisionSession), null) as ComparisionSession;
            if (comparisionSession != null)
            {
                // Both ids go back to 0 on the single shared session, so no earlier comparison
                // survives the logout.
                comparisionSession.FirstAccountId = 0;
                comparisionSession.SecondAccountId = 0;
            }
        }
        #endregion

        #region Start Notify
        /// <summary>
        /// Passes the message's cluster type straight to the service, which does the fetch. Nothing
        /// happens if the service cannot be resolved.
        /// </summary>
        public void Handle(GetNotifyMessagesStartMessage message)
        {
            var srv = Container.GetInstance(typeof(INotifyMessagesService), null)
                as INotifyMessagesService;
            if (srv != null)
            {
                srv.GetNotifyMessages(message.DataServerClusterType);
            }
        }
        #endregion

        #region if shoving was interrupted
        /// <summary>
        /// Called from OnActivate as well as through the aggregator. Resuming always passes true to
        /// ShowAllNotifyMessages.
        /// </summary>
        public void Handle(ContinueShowingNotifyMessages message)
        {
            var srv = Container.GetInstance(typeof(INotifyMessagesService), null)
                as INotifyMessagesService;
            if (srv != null)
            {
                if (message.ChangeIsBusy)
                {
                    EventAggregator.Publish(new NotifyServiceIsBusyMessage());
                }

                srv.ShowAllNotifyMessages(true);
            }
        }
        #endregion
        #endregion

    }
}
