/*
 * Lets the user share to Twitter or Facebook, either as an article built from this page's title,
 * short description and link or, for profile sharing, as a saved screenshot uploaded to Twitpic
 * and then posted as an article holding the returned media link. Each share button stores the
 * chosen network on the shared OAuth view model and navigates to its page. When that view model
 * raises LoginSuccess, control comes back here to upload or build the article. RunShare then asks
 * the factory for a service and posts according to Mode. Results are published through Event, and
 * the network named in messages is always read from _oauthViewModel.Type.
 */
#region

using System;
using Caliburn.Micro;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Tequila.Phone.Reactive.Extensions;
using Tequila.Phone.Sharing;
using Tequila.Phone.Sharing.Twitpic;
using Dravaza.WOTAssistant.Application.Helpers;
using Dravaza.WOTAssistant.Application.Messages;
using Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage;
using Dravaza.WOTAssistant.Localization;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;

#endregion

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public class SharingOptionsPageViewModel : ConductorViewModel
    {
        #region Private Fields

        /// <summary>
        /// Supplies the IShareService for a network each time RunShare runs; the current one is
        /// kept in _shareService so its event handlers can be detached on the next call.
        /// </summary>
        private readonly IShareServiceFactory _shareServiceFactory;
        private readonly OAuthPageViewModel _oauthViewModel;
        private IShareService _shareService;
        private string _screenShotName;
        private SharingType _sharingType;
        private string _title;
        private string _link;
        private string _description;
        /// <summary>
        /// Checked for validity in the constructor and handed to every TwitpicClient this class
        /// creates.
        /// </summary>
        private readonly TwitpicAuthorizationSession _session;
        /// <summary>
        /// Screenshot name recorded at the last activation, kept so a replaced screenshot file can
        /// be deleted when the page is next activated.
        /// </summary>
        private string _previousShotName;

        #endregion

        #region .Ctro

        public SharingOptionsPageViewModel(
            IShareServiceFactory shareServiceFactory,
            OAuthPageViewModel oauthViewModel,
            TwitpicAuthorizationSession session)
        {
            if (shareServiceFactory == null)
            {
                throw new ArgumentNullException("shareServiceFactory");
            }

            if (oauthViewModel == null)
            {
                throw new ArgumentNullException("oauthViewModel");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // An invalid session is rejected at construction with ShareServiceException, before
            // any screenshot upload is tried.
            if (!session.IsValid)
            {
                throw new ShareServiceException(ShareServiceErrorType.InvalidSession);
            }

            _session = session;
            _shareServiceFactory = shareServiceFactory;
            _oauthViewModel = oauthViewModel;
            // This subscription is the only way control returns here after the OAuth page reports
            // a successful login.
            _oauthViewModel.LoginSuccess += OauthViewModelLoginSuccess;
        }

        #endregion

        #region Public Properties

        public string ScreenShotName
        {
            get { return _screenShotName; }
            set { _screenShotName = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public string Link
        {
            get { return _link; }
            set { _link = value; }
        }

        /// <summary>
        /// Used as the article's Description when a non-profile share builds its own Article.
        /// </summary>
        public string ShortDescription { get; set; }

        public SharingType SharingType
        {
            get { return _sharingType; }
            set { _sharingType = value; }
        }

        public ShareMode Mode { get; set; }

        public Article Article { get; set; }

        public GaleryImage Image { get; set; }

        #endregion

        #region Public Methods

        protected override void OnActivate()
        {
            App.IsReactivated = false;
            // Deletes the previous screenshot only when the name has changed. For example,
            // activating with "a" and later with "b" deletes "a"; activating with "b" again
            // deletes nothing; a null or empty previous name deletes nothing.
            if (!string.IsNullOrEmpty(_previousShotName) && !_previousShotName.Equals(_screenShotName))
            {
                new FileRepository().DeleteByName(_previousShotName);
            }

            _previousShotName = _screenShotName;
            base.OnActivate();
        }

        public void TwitterShare()
        {
            if (IsBusy)
            {
                return;
            }

            // The type must be set before navigating, because the login handler reads it to choose
            // between Twitpic upload and direct posting.
            _oauthViewModel.Type = SocialNetworkType.Twitter;
            // A fresh Guid as NavigationId gives each navigation a distinct URI parameter.
            NavigateOnUIThread(() => new UriBuilder<OAuthPageViewModel>().WithParam(vm => vm.NavigationId, Guid.NewGuid().ToString()));
        }

        public void FacebookShare()
        {
            if (IsBusy)
            {
                return;
            }

            _oauthViewModel.Type = SocialNetworkType.Facebook;
            NavigateOnUIThread(() => new UriBuilder<OAuthPageViewModel>().WithParam(vm => vm.NavigationId, Guid.NewGuid().ToString()));
        }

        #endregion

        #region Private methods

        private void OauthViewModelLoginSuccess(object sender, EventArgs e)
        {
            // Marks the page busy from login until a post handler calls StopBusiness.
            StartBusiness();

            // Profile sharing to Twitter or Facebook first uploads the stored screenshot to
            // Twitpic; posting continues in ProcessTwitpicCallback once the upload reports back.
            if (this.SharingType == SharingType.Profile && (_oauthViewModel.Type == SocialNetworkType.Twitter || _oauthViewModel.Type == SocialNetworkType.Facebook))
            {
                FileRepository repository = new FileRepository();
                using (var stream = repository.GetByName(_screenShotName))
                {
                    TwitpicClient client = new TwitpicClient(_session, this.ProcessTwitpicCallback);
                    client.BeginUpload(stream, "Wota", new WotaScreenShotFileNameBuilder().Build());
                }
            }
            else
            {
                // Any other case posts an article built from this page's own fields, with the link
                // passed through ToUniqueLink.
                Article = new Article
                {
                    Title = Title,
                    Description = ShortDescription,
                    OriginalLink = Link.ToUniqueLink()
                };
                
                RunShare(this._oauthViewModel.Type);
            }
        }

        private void ProcessTwitpicCallback(TwitpicResponse result)
        {
            // The upload result is handled on the UI thread before the view model or navigation is
            // touched.
            Execute.OnUIThread(() =>
            {
                if (!result.IsSuccess)
                {
                    // Error mapping: InvalidSession becomes InvalidCredentials; any other code
                    // except None and ServiceAccessLimitReached becomes ServerError;
                    // ServiceAccessLimitReached and None stay Undefined.
                    ImageSharingServiceFailureType failureType = ImageSharingServiceFailureType.Undefined;
                    if (result.ErrorCode == TwitpicResponseErrorType.InvalidSession)
                    {
                        failureType = ImageSharingServiceFailureType.InvalidCredentials;
                    }
                    else if (result.ErrorCode != TwitpicResponseErrorType.None &&
                             result.ErrorCode != TwitpicResponseErrorType.ServiceAccessLimitReached)
                    {
                        failureType = ImageSharingServiceFailureType.ServerError;
                    }
                    else if (result.ErrorCode == TwitpicResponseErrorType.ServiceAccessLimitReached)
                    {
                        failureType = ImageSharingServiceFailureType.Undefined;
                    }

                    Event.Publish(new ImageSharingServiceFailureMessage { FailureType = failureType });
                    // After a failure the app navigates to this page's own URI.
                    NavigateOnUIThread(() => new UriBuilder<SharingOptionsPageViewModel>());
                    return;
                }

                // On success the article points at the uploaded image, with its thumbnail and a
                // localized title.
                Article = new Article
                              {
                                  OriginalLink = result.MediaUrl.ToUniqueLink(),
                                  ThumbnailOriginalLink = result.ThumbImage,
                                  Title = ApplicationResources.SocialNetworkImagePostMessage
                              };

                RunShare(this._oauthViewModel.Type);
            });
        }

        /// <summary>
        /// Posts Article or Image through the factory's service for the given network, or sends the
        /// user to sign in when that service is not authenticated.
        /// </summary>
        private void RunShare(SocialNetworkType type)
        {
            _shareService = _shareServiceFactory.GetShareService(type);
            // Removing before adding leaves exactly one subscription of each handler when the
            // factory returns the same instance across calls.
            _shareService.PostSuccess -= this.ShareServicePostSuccess;
            _shareService.PostError -= ShareServicePostError;
            _shareService.PostSuccess += this.ShareServicePostSuccess;
            _shareService.PostError += ShareServicePostError;
            var isAuthenticated = _shareService.IsAuthenticated();
            if (isAuthenticated)
            {
                // Gallery images cannot be posted to Twitpic; a NotSupportedSharing failure is
                // published instead.
                if (this.Mode == ShareMode.GaleryImage && type == SocialNetworkType.Twitpic)
                {
                    Event.Publish(new SocialNetworkPostFailureMessage
                    {
                        SocialNetwork = this._oauthViewModel.Type,
                        FailureMessage = SocialNetworkPostFailureMessageType.NotSupportedSharing
                    });
                    return;
                }

                StartBusiness();
                // A Mode other than Article or GaleryImage posts nothing.
                switch (this.Mode)
                {
                    case ShareMode.Article:
                        _shareService.Post(Article);
                        break;
                    case ShareMode.GaleryImage:
                        _shareService.PostImage(Image);
                        break;
                    default:
                        return;
                }
            }
            else
            {
                // An unauthenticated Twitter or Facebook service sends the user back to the OAuth
                // page; other networks do nothing.
                if (type == SocialNetworkType.Twitter || type == SocialNetworkType.Facebook)
                {
                    _oauthViewModel.Type = type;
                    NavigateOnUIThread(() => new UriBuilder<OAuthPageViewModel>().WithParam(vm => vm.NavigationId, Guid.NewGuid().ToString()));
                    return;
                }
            }
        }

        /// <summary>
        /// Ends the busy state started before posting and reports the failure for the network in
        /// _oauthViewModel.Type.
        /// </summary>
        private void ShareServicePostError(object sender, ErrorEventArgs args)
        {
            StopBusiness();
            Event.Publish(new SocialNetworkPostFailureMessage { SocialNetwork = this._oauthViewModel.Type });
        }

        /// <summary>
        /// Ends the busy state and reports success for the network in _oauthViewModel.Type.
        /// </summary>
        private void ShareServicePostSuccess(object sender, EventArgs e)
        {
            StopBusiness();
            Event.Publish(new SocialNetworkPostSuccessMessage { SocialNetwork = this._oauthViewModel.Type });
        }

        #endregion
    }
}
