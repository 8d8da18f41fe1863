/*
 * Main menu shown after login. On each activation it copies the account id, nickname and cluster
 * from the facade's authenticated session into change-notifying properties. Its commands then open
 * the comparison, news, favourites, profile, about and login pages, passing these values as URI
 * parameters. All navigation goes through one helper that uses the UI thread.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels
{
    using System;

    using Caliburn.Micro.Extensions;

    using Dravaza.WOTAssistant.Application.Facades;
    using Dravaza.WOTAssistant.Domain;
    using Dravaza.WOTAssistant.Domain.Authentication;

    public class MainPageViewModel : ConductorViewModel
    {
        private readonly IUserManagementFacade _userManagementFacade;
        private readonly ComparisionSession _comparisionSession;

        /// <summary>
        /// Both dependencies are required, and null arguments throw at construction.
        /// </summary>
        public MainPageViewModel(IUserManagementFacade userManagementFacade, ComparisionSession comparisionSession)
        {
            if (userManagementFacade == null)
            {
                throw new System.ArgumentNullException("userManagementFacade");
            }

            if (comparisionSession == null)
            {
                throw new ArgumentNullException("comparisionSession");
            }

            _comparisionSession = comparisionSession;
            this._userManagementFacade = userManagementFacade;
        }

        protected override void OnActivated(Caliburn.Micro.ActivationEventArgs e)
        {
            base.OnActivated(e);

            // Needs an authenticated session with Details and UserCredentials set; if any of these
            // is null, activation throws.
            var session = this._userManagementFacade.AuthenticatedUserSession;
            this.AccountId = session.Details.AccountId;
            this.NickName = session.Details.NickName;
            this.CurrentCluster = session.UserCredentials.Domain;
        }

        private DataServerClusterType _currentCluster;
        public DataServerClusterType CurrentCluster
        {
            get
            {
                return _currentCluster;
            }

            // Only set from OnActivated, so the values are refreshed each time the page becomes
            // active.
            private set
            {
                _currentCluster = value;
                NotifyOfPropertyChange(() => CurrentCluster);
            }
        }

        private string _nickName;
        public string NickName
        {
            get
            {
                return _nickName;
            }

            private set
            {
                _nickName = value;
                NotifyOfPropertyChange(() => NickName);
            }
        }

        private long _accountId;
        public long AccountId
        {
            get
            {
                return _accountId;
            }

            private set
            {
                _accountId = value;
                NotifyOfPropertyChange(() => AccountId);
            }
        }

        public void NavigateToCompare()
        {
            // Seeds the comparison with the user's own account only when it is empty, so a
            // comparison already in progress is kept.
            if (_comparisionSession.IsEmpty)
            {
                _comparisionSession.FirstAccountId = AccountId;
            }
            this.Navigate<ProfileComparision.ProfilePageViewModel>(() => new Caliburn.Micro.UriBuilder<ProfileComparision.ProfilePageViewModel>());
        }

        public void NavigateToNews()
        {
            // Copied to a local variable, so the builder lambda captures the value at call time
            // instead of reading the property later.
            var cluster = this.CurrentCluster;
            this.Navigate<NewsPageViewModel>(() => new Caliburn.Micro.UriBuilder<NewsPageViewModel>().WithParam(p => p.CurrentCluster, cluster));
        }

        public void NavigateToFavourite()
        {
            // Favourites always opens with the Default comparison selection type.
            this.Navigate<FavouritePageViewModel>(() => new Caliburn.Micro.UriBuilder<FavouritePageViewModel>().WithParam(p => p.ComparisionType, ComparisionSelectionType.Default));
        }

        public void NavigateToProfile()
        {
            // Both values are copied to locals so the deferred builder uses a consistent pair.
            var accountId = this.AccountId;
            var nickName = this.NickName;
            this.Navigate<Profile.ProfilePageViewModel>(
                () => new Caliburn.Micro.UriBuilder<Profile.ProfilePageViewModel>().WithParam(p => p.UserNickName, nickName).WithParam(p => p.UserAccountId, accountId));
        }

        public void NavigateToInfo()
        {
            this.Navigate<AboutPageViewModel>(() => new Caliburn.Micro.UriBuilder<AboutPageViewModel>());
        }

        public void NavigateToExit()
        {
            // Exit returns to the login page, whose activation publishes a LogoutMessage.
            this.Navigate<LoginPageViewModel>(() => new Caliburn.Micro.UriBuilder<LoginPageViewModel>());
        }

        /// <summary>
        /// Routes every command through NavigateOnUIThread, so they can be called from any thread.
        /// </summary>
        private void Navigate<T>(Func<Caliburn.Micro.UriBuilder<T>> uriBuilder)
        {
            this.NavigateOnUIThread<T>(uriBuilder);
        }
    }
}
