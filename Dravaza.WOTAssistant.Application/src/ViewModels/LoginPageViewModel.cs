/*
 * Drives the login screen. The user name, password, cluster and remember-me properties all read
 * and write one shared Credentials object, and the login command is gated on a busy flag and basic
 * input checks. When the view loads, the user facade and storage factory are resolved from the
 * container, the cluster is pushed to configuration, and remembered credentials are restored or
 * wiped. Login saves or clears the stored credentials and requests authentication on a new thread.
 * A public-info completed message then starts the private account info load, and that load's
 * completed message navigates to the main page.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels
{
    using System;
    using System.Linq;

    using Caliburn.Micro;
    using Caliburn.Micro.Extensions;

    using Tequila.Phone.Infrastructure.Logging;

    using Dravaza.WOTAssistant.Application.Facades;
    using Dravaza.WOTAssistant.Application.Helpers;
    using Dravaza.WOTAssistant.Application.Infrastructure;
    using Dravaza.WOTAssistant.Application.Messages;
    using Dravaza.WOTAssistant.Application.Models;
    using Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage;
    using Dravaza.WOTAssistant.Domain;
    using Dravaza.WOTAssistant.Domain.Authentication;

    public class LoginPageViewModel : ConductorViewModel, ILoginPageViewModel, IHandle<LoadUserPublicInfoCompletedMessage>, IHandle<LoadUserPrivateAccountInfoCompletedMessage>
    {
        /// <summary>
        /// Used as the starting domain and as the reset value when nothing is remembered;
        /// AreUserCredentialsEmpty compares against Ru directly, so the two agree only while this
        /// stays Ru.
        /// </summary>
        private const DataServerClusterType DefaultCluster = DataServerClusterType.Ru;
        /// <summary>
        /// A static list shared by every instance, filled once, which the cluster picker shows in
        /// the order Us, Ru, Eu.
        /// </summary>
        private static readonly IObservableCollection<DataServerClusterType> Clusters;

        /// <summary>
        /// Resolved lazily by the ApplicationConfiguration getter rather than in the constructor.
        /// </summary>
        private IApplicationConfigurationManager _applicationConfigurationManager;
        /// <summary>
        /// Set in OnViewLoaded; the storage helpers below throw on a null field if they run before
        /// the view has loaded.
        /// </summary>
        private IIsolatedStorageRepositoryFactory _isolatedStorageRepositoryFactory;
        /// <summary>
        /// Also set in OnViewLoaded, so Login and both Handle methods depend on the view having
        /// loaded first.
        /// </summary>
        private IUserManagementFacade _userManagementFacade;

        private readonly PhoneContainer _phoneContainer;
        /// <summary>
        /// The single object behind the bound properties; Login reads this same instance on a
        /// background thread, and it is also what gets saved and sent for authentication.
        /// </summary>
        private readonly Credentials _userCredentials = new Credentials { Domain = DefaultCluster };

        static LoginPageViewModel()
        {
            Clusters = new BindableCollection<DataServerClusterType>
            {
                DataServerClusterType.Us,
                DataServerClusterType.Ru,
                DataServerClusterType.Eu
            };
        }

        /// <summary>
        /// Only the container is injected; the other services are pulled from it later.
        /// </summary>
        public LoginPageViewModel(PhoneContainer phoneContainer)
        {
            if (phoneContainer == null)
            {
                throw new ArgumentNullException("phoneContainer");
            }
            this._phoneContainer = phoneContainer;
        }

        public IApplicationConfiguration ApplicationConfiguration
        {
            get
            {
                // Because the lookup uses as, a result of the wrong type leaves the field null and
                // is looked up again on the next access.
                return this._applicationConfigurationManager ?? (this._applicationConfigurationManager = this._phoneContainer.GetInstance(typeof(IApplicationConfigurationManager), null) as IApplicationConfigurationManager);
            }
        }

        public bool AreUserCredentialsEmpty
        {
            get
            {
                // True only in the untouched start state: an empty name, an empty password and the
                // Ru cluster.
                return string.IsNullOrEmpty(this._userCredentials.UserName) &&
                       string.IsNullOrEmpty(this._userCredentials.Password) &&
                       this._userCredentials.Domain == DataServerClusterType.Ru;
            }
        }

        public string UserName
        {
            get
            {
                return this._userCredentials.UserName;
            }

            set
            {
                // Skips redundant notifications; the password setter has no such check and
                // notifies on every set.
                if (string.Equals(value, this._userCredentials.UserName))
                {
                    return;
                }
                this._userCredentials.UserName = value;
                this.NotifyOfPropertyChange(() => this.UserName);
                // CanDoLogin depends on the name, so the bound login button is re-evaluated.
                this.NotifyOfPropertyChange(() => this.CanDoLogin);
            }
        }

        public string UserPassword
        {
            get
            {
                return this._userCredentials.Password;
            }

            set
            {
                this._userCredentials.Password = value;
                this.NotifyOfPropertyChange(() => this.UserPassword);
                this.NotifyOfPropertyChange(() => this.CanDoLogin);
            }
        }

        public DataServerClusterType CurrentCluster
        {
            get
            {
                return this._userCredentials.Domain;
            }
            set
            {
                // Returning early here also avoids pushing an unchanged cluster to configuration.
                if (this._userCredentials.Domain == value)
                {
                    return;
                }

                this._userCredentials.Domain = value;
                this.NotifyOfPropertyChange(() => this.CurrentCluster);

                // Runs on every real change, including changes made by
                // RestoreRememberedCredentials.
                this.UpdateClusterType(value);
            }
        }

        public bool ShouldRememberUser
        {
            get
            {
                return this._userCredentials.ShouldRemember;
            }

            set
            {
                this._userCredentials.ShouldRemember = value;
                this.NotifyOfPropertyChange(() => this.ShouldRememberUser);
            }
        }

        public IObservableCollection<DataServerClusterType> SupportedClusters
        {
            get
            {
                return Clusters;
            }
        }

        public bool CanDoLogin
        {
            get
            {
                // The null and empty checks come first, so IsValidEmail and Length never see null.
                // For example, a valid email with "12345" fails the length test, while "123456"
                // passes as long as the page is not busy and the cluster is set.
                return !this.IsBusy &&
                       this.CurrentCluster != DataServerClusterType.Undefined &&
                       !string.IsNullOrEmpty(this._userCredentials.UserName) &&
                       !string.IsNullOrEmpty(this._userCredentials.Password) &&
                       RegularExpressionHelper.IsValidEmail(this._userCredentials.UserName) &&
                       !(this._userCredentials.Password.Length < 6);
            }
        }

        public void Login()
        {
            // Login can be invoked directly, not only from an enabled button, so the same rule is
            // checked again.
            if (!this.CanDoLogin)
            {
                return;
            }
            this.StartBusiness(withDataLoading: false);
            // Storage work and the facade call run on a new thread from the
            // Microsoft.Phone.Reactive scheduler; the later navigation goes back through
            // NavigateOnUIThread.
            Microsoft.Phone.Reactive.Scheduler.NewThread.Schedule(
            delegate
            {
                var credentials = this._userCredentials;
                base.Event.Publish(new GetNotifyMessagesStartMessage { DataServerClusterType = credentials.Domain });
                // Storage is updated before authentication is requested; storage errors are logged
                // inside and do not stop the request.
                this.BeforeAuthenticateUser(credentials);
                this.AuthenticateUser(credentials);
            });
        }

        public void Handle(LoadUserPublicInfoCompletedMessage message)
        {
            // Chains the next step, loading private account info for the same account id the
            // message reports.
            this.HandleIfActive(msg => this._userManagementFacade.LoadUserPrivateAccountInfoAsync(msg.AccountId), message);
        }

        public void Handle(LoadUserPrivateAccountInfoCompletedMessage message)
        {
            // The last step of the login chain: it opens the main page through the UI-thread
            // navigation helper.
            this.HandleIfActive(msg => this.NavigateOnUIThread<MainPageViewModel>(() => new Caliburn.Micro.UriBuilder<MainPageViewModel>()), message);
        }

        protected override void Business(bool isBusy)
        {
            base.Business(isBusy);
            // Any change to busy state re-evaluates CanDoLogin, because that property includes
            // !IsBusy.
            this.NotifyOfPropertyChange(() => this.CanDoLogin);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Publishes a LogoutMessage on every activation, including when the main page's exit
            // command navigates back here.
            this.Event.Publish(new LogoutMessage());
        }

        protected override void OnViewLoaded(object view)
        {
            // Both services are fetched here instead of in the constructor, which is why login and
            // message handling need the view loaded first.
            this._userManagementFacade = this._phoneContainer.GetInstance(typeof(IUserManagementFacade), null) as IUserManagementFacade;

            this._isolatedStorageRepositoryFactory = this._phoneContainer.GetInstance(typeof(IIsolatedStorageRepositoryFactory), null) as IIsolatedStorageRepositoryFactory;

            // update cluster type by default or remembered value
            this.UpdateClusterType(this.CurrentCluster);
            // Runs after the initial cluster push; if the restored cluster differs, the
            // CurrentCluster setter pushes it again.
            this.RestoreRememberedCredentials();

            base.OnViewLoaded(view);
        }

        /// <summary>
        /// Either fills the properties from a remembered entry whose ShouldRemember is set, or
        /// wipes storage and resets every field. Each field is set through its property setter, so
        /// notifications and cluster updates fire as usual.
        /// </summary>
        private void RestoreRememberedCredentials()
        {
            var credentials = this.GetRememberedCredentials();
            // GetRememberedCredentials also yields null when storage throws, which falls through
            // to the reset branch.
            if (credentials != null && credentials.ShouldRemember)
            {
                this.UserName = credentials.UserName;
                this.UserPassword = credentials.Password;
                this.CurrentCluster = credentials.Domain;
                this.ShouldRememberUser = true;
            }
            else if (credentials == null || !credentials.ShouldRemember)
            {
                // A failure to clear storage is only logged; the fields are still reset below.
                try
                {
                    using (var repository = this.CreateRepository())
                    {
                        repository.RemoveAll();
                    }
                }
                catch (Exception e)
                {
                    this.Logger.Write(Level.Warning, e);
                }

                // Empty strings count as empty in both AreUserCredentialsEmpty and CanDoLogin,
                // just as null would.
                this.UserName = string.Empty;
                this.UserPassword = string.Empty;
                this.CurrentCluster = DefaultCluster;
                this.ShouldRememberUser = false;
            }
        }

        /// <summary>
        /// Casts to the concrete ApplicationConfigurationManager class, so a resolved instance of
        /// another type throws InvalidCastException, and a null one throws NullReferenceException.
        /// </summary>
        private void UpdateClusterType(DataServerClusterType clusterType)
        {
            ((ApplicationConfigurationManager)this.ApplicationConfiguration).UpdateClusterType(clusterType);
        }

        private void BeforeAuthenticateUser(Credentials credentials)
        {
            try
            {
                using (var repository = this.CreateRepository())
                {
                    // Clearing before saving keeps at most one stored entry, which
                    // GetRememberedCredentials reads with FirstOrDefault; when remember-me is off,
                    // storage ends up empty.
                    repository.RemoveAll();

                    if (this.ShouldRememberUser)
                    {
                        repository.Save(credentials);
                    }
                }
            }
            catch (Exception e)
            {
                this.Logger.Write(Level.Warning, e);
            }
        }

        private void AuthenticateUser(Credentials credentials)
        {
            // send request to login
            this._userManagementFacade.AuthenticateUserAsync(credentials);
        }

        private Credentials GetRememberedCredentials()
        {
            try
            {
                using (var repository = this.CreateRepository())
                {
                    // Gives null when storage is empty; the using block still disposes the
                    // repository before the value is returned.
                    return repository.FirstOrDefault();
                }
            }
            catch (Exception e)
            {
                this.Logger.Write(Level.Warning, e);
            }
            // Reached only after an exception has been logged.
            return null;
        }

        private IIsolatedStorageRepository<Credentials> CreateRepository()
        {
            // Each call makes a new repository keyed by CredentialsEqualityComparer; every caller
            // here disposes it through using.
            return this._isolatedStorageRepositoryFactory.CreateRepository<Credentials, CredentialsEqualityComparer>();
        }
    }
}
