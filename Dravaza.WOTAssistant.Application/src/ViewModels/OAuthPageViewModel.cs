/*
 * Drives an OAuth login for the chosen social network inside an embedded browser, through a share
 * service obtained from a factory. Setting Type wires this page to that service's events, and
 * InitSharing calls Init, whose success publishes StartUrl for the browser. Each browser
 * navigation comes back through ProcessBrowserResult, which passes the URI to the service. If the
 * signed-in account has changed, the page first logs out by exposing LogoutUrl, and
 * ProcessLogoutResult then rebuilds the login address. Login success and every error path navigate
 * back to the sharing options page, and the errors first publish a failure message.
 */
#region Using
using System;
using System.Windows.Navigation;
using Dravaza.WOTAssistant.Application.Facades;
using Dravaza.WOTAssistant.Application.Messages;
using Caliburn.Micro;
using ErrorEventArgs = Tequila.Phone.Sharing.ErrorEventArgs;
using Tequila.Phone.Sharing;
#endregion

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    /// <summary>
    /// Contains functionality to connect OAuth-based services
    /// </summary>
	public class OAuthPageViewModel : ConductorViewModel
	{
		private readonly IShareServiceFactory _shareServiceFactory;
		private readonly IUserManagementFacade _userManagmentFacade;

		/// <summary>
		/// Starts at the enum's default value, so assigning that same value to Type returns early
		/// and never creates a share service.
		/// </summary>
		private SocialNetworkType _socialNetworkType;
	    private IShareService _shareService;
	    /// <summary>
	    /// Account id the current share session belongs to; stays zero until a post succeeds or a
	    /// logout result is processed.
	    /// </summary>
	    private long _loggedUserId;
		private Uri _logoutUrl;

		private Uri _startUrl;
		private bool _isWebVisible;
        private string _navigationId;
        private string _usedNavigationId;


		/// <summary>
		/// Raised with null event data after navigation to the sharing options page has been
		/// requested.
		/// </summary>
		public event EventHandler LoginSuccess;

		public Uri StartUrl
		{
			get { return _startUrl; }
			set
			{
				_startUrl = value; 
				NotifyOfPropertyChange(() => StartUrl);
			}
		}

		public Uri LogoutUrl
		{
			get { return _logoutUrl; }
			set
			{
				_logoutUrl = value; 
				NotifyOfPropertyChange(() => LogoutUrl);
			}
		}

		public bool IsWebVisible
		{
			get { return _isWebVisible; }
			set
			{
				_isWebVisible = value; 
				NotifyOfPropertyChange(() => IsWebVisible);
			}
		}

		public SocialNetworkType Type
		{
			get { return _socialNetworkType; }
			set
			{
				if (_socialNetworkType == value)
					return;

				_socialNetworkType = value; 
				
				// The handlers are removed from the previous service before the new one is wired
				// up, so a service of another network no longer reaches this page. Setting the
				// same type returns above and never rewires.
				if (_shareService != null)
				{
					_shareService.LoginSuccess -= ShareServiceLoginSuccess;
					_shareService.LoginError -= ShareServiceLoginError;
				    _shareService.InitError -= ShareServiceInitError;
				    _shareService.InitSuccess -= ShareServiceInitSuccess;
				    _shareService.PostSuccess -= ShareServicePostSuccess;
					_shareService.ConnectionError -= ShareServiceConnectionError;
				}

				// Uses the Type getter, which already returns the new value because the field was
				// assigned above.
				_shareService = _shareServiceFactory.GetShareService(Type);

				_shareService.LoginSuccess += ShareServiceLoginSuccess;
                _shareService.LoginError += ShareServiceLoginError;
			    _shareService.InitError += ShareServiceInitError;
			    _shareService.InitSuccess += ShareServiceInitSuccess;
                _shareService.PostSuccess += ShareServicePostSuccess;
				_shareService.ConnectionError += ShareServiceConnectionError;
			}
		}
           
        public string NavigationId
        {
            get { return _navigationId; }
            set { _navigationId = value; }
        }

        public string UsedNavigationId
        {
            get { return _usedNavigationId; }
            set { _usedNavigationId = value; }
        }
         
		public OAuthPageViewModel(IShareServiceFactory shareServiceFactory, IUserManagementFacade userManagmentFacade)
		{
            if (shareServiceFactory == null) throw new ArgumentNullException("shareServiceFactory");

            if (userManagmentFacade == null) throw new ArgumentNullException("userManagmentFacade");

			_shareServiceFactory = shareServiceFactory;
			_userManagmentFacade = userManagmentFacade;
		}

        /// <summary>
        /// Requires Type to be set first, because the share service is used here without a check.
        /// </summary>
        public void ProcessBrowserResult(NavigationEventArgs e)
	    {
            // A changed signed-in account forces a logout before anything is forwarded, except for
            // RenRen. Because _loggedUserId starts at zero, a signed-in account with id 5 gives 0
            // != 5, so the first navigation logs out.
            if (_loggedUserId != _userManagmentFacade.AuthenticatedUserAccountId && Type != SocialNetworkType.RenRen)
	        {
                Logout();
                return;
            }

            // Blank or missing pages leave visibility and the busy state as they are, but they are
            // still forwarded to the service below.
            if (e.Uri != null && e.Uri.ToString() != "about:blank")
	        {
	            // The Facebook success page hides the browser and shows busy while the service
	            // completes the login. Any other page is shown to the user and clears busy.
	            if (e.Uri.ToString().StartsWith("http://www.facebook.com/connect/login_success.html"))
	            {
	                IsWebVisible = false;

                    StartBusiness(false);
	            }
	            else
	            {
	                IsWebVisible = true;

                    StopBusiness(false);
	            }
	        }
            
            // The user id is refreshed on every navigation so the service stores tokens against
            // the account that is signed in now.
            _shareService.CurrentUserId = _userManagmentFacade.AuthenticatedUserAccountId;
            _shareService.ProcessOAuthBrowserResult(e.Uri);
	    }

	    public void NavigationFailed()
	    {
            StopBusiness(false);

            Event.Publish(new SocialNetworkPostFailureMessage() {FailureMessage = SocialNetworkPostFailureMessageType.FailedToOpenRequiredPage});
            this.NavigateOnUIThread<SharingOptionsPageViewModel>(() => new Caliburn.Micro.UriBuilder<SharingOptionsPageViewModel>());
	    }

        /// <summary>
        /// A null argument is ignored. Logout passes arguments with a null URI when the service has
        /// no logout address.
        /// </summary>
        public void ProcessLogoutResult(NavigationEventArgs eventArgs)
		{
		    if (eventArgs == null) return;
 
		    // Recording the current account here stops ProcessBrowserResult from logging out again
		    // on the next navigation.
		    _loggedUserId = _userManagmentFacade.AuthenticatedUserAccountId;  

		    _logoutUrl = null;
			
			_shareService.BuildLoginUri();
			
			// Assigns the field and notifies by hand, which leaves LogoutUrl cleared without
			// raising a change for it.
			_startUrl = _shareService.GetOAuthLoginUri();
			NotifyOfPropertyChange(() => StartUrl);
		}

        /// <summary>
        /// Does nothing until Type has produced a service. The outcome arrives later through
        /// InitSuccess or InitError.
        /// </summary>
        public void InitSharing()
        {
            if (_shareService == null) return;
        
            StartBusiness(false);
            
            _shareService.CurrentUserId = _userManagmentFacade.AuthenticatedUserAccountId;
            if (_loggedUserId != 0 && _loggedUserId != _userManagmentFacade.AuthenticatedUserAccountId)
            {
                _shareService.CurrentUserId = _userManagmentFacade.AuthenticatedUserAccountId;
            }
            _shareService.Init();
        }

        private void ShareServiceInitError(object sender, ErrorEventArgs args)
        {
            Event.Publish(new SocialNetworkPostFailureMessage() {FailureMessage = SocialNetworkPostFailureMessageType.InitFailed});
            this.NavigateOnUIThread<SharingOptionsPageViewModel>(() => new Caliburn.Micro.UriBuilder<SharingOptionsPageViewModel>());
        }
        
        private void ShareServiceInitSuccess(object sender, EventArgs e)
        {
             _startUrl = _shareService.GetOAuthLoginUri();
             NotifyOfPropertyChange(() => StartUrl);
        }

        private void ShareServiceConnectionError(object sender, ErrorEventArgs e)
        {
            StopBusiness(false);

            Event.Publish(new SocialNetworkPostFailureMessage() { FailureMessage = SocialNetworkPostFailureMessageType.FailedToOpenRequiredPage });
            this.NavigateOnUIThread<SharingOptionsPageViewModel>(() => new Caliburn.Micro.UriBuilder<SharingOptionsPageViewModel>());
        }

        private void ShareServicePostSuccess(object sender, EventArgs e)
        {
            // A zero account id is not recorded, so the logout check in ProcessBrowserResult stays
            // armed.
            if (_userManagmentFacade.AuthenticatedUserAccountId != 0)
            {
                _loggedUserId = _userManagmentFacade.AuthenticatedUserAccountId;
            }
        }
        
        private void ShareServiceLoginError(object sender, ErrorEventArgs args)
        {
            StopBusiness(false);

            Event.Publish(new SocialNetworkPostFailureMessage() {SocialNetwork = Type, FailureMessage = SocialNetworkPostFailureMessageType.LoginFailed});
            this.NavigateOnUIThread<SharingOptionsPageViewModel>(() => new Caliburn.Micro.UriBuilder<SharingOptionsPageViewModel>());
        }

	    private void ShareServiceLoginSuccess(object sender, EventArgs e)
        {
            //navigate to the sharing options page
            this.NavigateOnUIThread<SharingOptionsPageViewModel>(() => new Caliburn.Micro.UriBuilder<SharingOptionsPageViewModel>());
            if (LoginSuccess != null)
                LoginSuccess(this, null);
        }

        /// <summary>
        /// Clears the browser state each time the page activates. After the app is reactivated it
        /// tries to step back once. The finally block clears the flag even if GoBack throws, so the
        /// step back happens only once.
        /// </summary>
        protected override void OnActivate()
        {
            StartUrl = null;
            LogoutUrl = null;
            IsWebVisible = false;

            if (App.IsReactivated)
            {
                try
                {
                    if (NavigationService.CanGoBack)
                        NavigationService.GoBack();
                }
                catch (Exception)
                {
                }
                finally
                {
                    App.IsReactivated = false;
                }
            }
            

            base.OnActivate();
        }

        protected override void OnViewReady(object view)
        {
            // Copies the requested navigation id at the moment the view is ready, so that
            // UsedNavigationId reflects the navigation that produced this view.
            _usedNavigationId = _navigationId;
            base.OnViewReady(view);
         }

		/// <summary>
		/// With no logout address the logout counts as done at once, and the login URI is rebuilt
		/// synchronously. Otherwise only LogoutUrl is updated for the view.
		/// </summary>
		private void Logout()
		{
			_logoutUrl = _shareService.GetLogoutUrl();
			if (_logoutUrl == null)
			{
			    ProcessLogoutResult(new NavigationEventArgs(this, null));
			    return;
			}

			NotifyOfPropertyChange(() => LogoutUrl);
		}
	}
}
