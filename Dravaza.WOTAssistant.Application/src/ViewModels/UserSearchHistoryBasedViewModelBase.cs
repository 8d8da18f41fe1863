/*
 * Base for pages that list players from the search history. It keeps a bindable favourites list
 * that is rebuilt from the search-history facade on each activation, and lets the user add or
 * remove favourites. It also loads public info for the selected CurrentUser. When
 * LoadUserPublicInfoCompletedMessage arrives, a non-favourite user is saved as remembered. Then
 * either account ids are written into the ComparisionSession and the comparison page opens, or the
 * player's profile page opens. ComparisionType must be set before PickupProfile for the comparison
 * path to be taken. History keys combine the looked-up account with the authenticated user's
 * cluster and account id, both read through the user management facade.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.Facades;
using Dravaza.WOTAssistant.Application.Messages;
using Dravaza.WOTAssistant.Application.Models;
using Dravaza.WOTAssistant.Application.ViewModels.Profile;
using Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision;
using Dravaza.WOTAssistant.Domain;

#endregion

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public abstract class UserSearchHistoryBasedViewModelBase : ConductorViewModel, IHandle<LoadUserPublicInfoCompletedMessage>
    {
        #region Private Fields

        private UserSearchHistoryEntityViewModel _currentUser;
        /// <summary>
        /// Filled only from the facade in OnActivate and changed afterwards only when the facade
        /// confirms an add or delete.
        /// </summary>
        private readonly IObservableCollection<UserSearchHistoryEntityViewModel> _favouriteUsers = new BindableCollection<UserSearchHistoryEntityViewModel>();
        /// <summary>
        /// Holds the accounts chosen for comparison so the comparison page can read them after this
        /// view model is gone.
        /// </summary>
        private readonly ComparisionSession _comparisionSession;

        #endregion

        #region .Ctro

        protected UserSearchHistoryBasedViewModelBase(
            SearchSession searchSession,
            ComparisionSession comparisionSession,
            IUserManagementFacade userManagementFacade,
            IUserSearchHistoryFacade searchHistoryFacade)
        {
            if (searchSession == null)
            {
                throw new ArgumentNullException("searchSession");
            }

            if (comparisionSession == null)
            {
                throw new ArgumentNullException("comparisionSession");
            }

            if (userManagementFacade == null)
            {
                throw new ArgumentNullException("userManagementFacade");
            }

            if (searchHistoryFacade == null)
            {
                throw new ArgumentNullException("searchHistoryFacade");
            }

            SearchSession = searchSession;
            _comparisionSession = comparisionSession;
            SearchHistoryFacade = searchHistoryFacade;
            UserManagementFacade = userManagementFacade;
        }

        #endregion 

        #region Protected Properties

        protected internal SearchSession SearchSession { get; private set; }

        protected IUserManagementFacade UserManagementFacade { get; private set; }

        protected IUserSearchHistoryFacade SearchHistoryFacade { get; private set; }

        /// <summary>
        /// Read through the facade on every access, so it always reflects the currently
        /// authenticated account.
        /// </summary>
        protected long OwnerId
        {
            get { return this.UserManagementFacade.AuthenticatedUserInfo.AccountId; }
        }

        protected DataServerClusterType ClusterType
        {
            get { return this.UserManagementFacade.AuthenticatedUserSession.UserCredentials.Domain; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Because the key holds the cluster and owner, the same account id looked up on another
        /// cluster or by another signed-in user gives a different key. For example, account 42
        /// gives {42, current cluster, current owner}.
        /// </summary>
        protected UserSearchHistoryKey CreateUserSearchHistoryKey(long accountId)
        {
            return new UserSearchHistoryKey
                       {
                           AccountId = accountId,
                           ClusterType = this.ClusterType,
                           OwnerAccountId = this.OwnerId
                       };
        }

        #endregion

        #region Public Properties

        public IObservableCollection<UserSearchHistoryEntityViewModel> FavouriteUsers
        {
            get { return this._favouriteUsers; }
        }

        public UserSearchHistoryEntityViewModel CurrentUser
        {
            get
            {
                return _currentUser;
            }
            set
            {
                _currentUser = value;
                // Only this property raises change notification; the other public properties here
                // are plain storage.
                NotifyOfPropertyChange(() => CurrentUser);
            }
        }

        public ComparisionSelectionType ComparisionType { get; set; }

        public long CompareUserIdFromProfile { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Ignored while busy or when nothing is selected. Handle reacts to the completion message.
        /// </summary>
        public void PickupProfile()
        {
            if (IsBusy || CurrentUser == null)
            {
                return;
            }

            StartBusiness();
            this.UserManagementFacade.LoadPublicUserInfoAsync(this.CurrentUser.AccountId);
        }

        /// <summary>
        /// Throws NullReferenceException, not ArgumentNullException, for a null argument.
        /// </summary>
        public virtual void DeleteFromFavourites(UserSearchHistoryEntityViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new NullReferenceException("viewModel");
            }

            if (!viewModel.IsFavourite)
            {
                return;
            }

            // Matches by AccountId rather than by reference, because list entries are separate
            // instances created in OnActivate.
            var userToDelete = this._favouriteUsers.FirstOrDefault(e => e.AccountId == viewModel.AccountId);
            if (userToDelete == null)
            {
                return;
            }

            // The entry leaves the list only if the facade reports that it deleted it.
            if (this.SearchHistoryFacade.DeleteFromFavourites(userToDelete.AccountId))
            {
                this._favouriteUsers.Remove(userToDelete);
            }
        }

        public virtual void AddToFavourites(UserSearchHistoryEntityViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new NullReferenceException("viewModel");
            }

            // The only duplicate guard is the IsFavourite flag; the list itself is not searched.
            if (viewModel.IsFavourite)
            {
                return;
            }

            // A null result from the facade means nothing was stored, so the list is left
            // unchanged.
            var result = this.SearchHistoryFacade.AddToFavourites(viewModel.Model);
            if (result != null)
            {
                this._favouriteUsers.Add(viewModel);
            }
        }
        #endregion

        #region OnActivate override

        protected override void OnActivate()
        {
            // Clearing first keeps repeated activations from duplicating entries. Every rebuilt
            // entry is created with the favourite flag true.
            this._favouriteUsers.Clear();
            
            List<UserSearchHistoryEntityViewModel> favourites = this.SearchHistoryFacade.GetFavouriteMembers()
                .Select(e => new UserSearchHistoryEntityViewModel(e, true)).ToList();

            this._favouriteUsers.AddRange(favourites);

            base.OnActivate();
        }

        #endregion

        public void Handle(LoadUserPublicInfoCompletedMessage message)
        {
            // The selection is captured when the message arrives, before it is handed to
            // HandleIfActive.
            var vm = this.CurrentUser;

            this.HandleIfActive(msg =>
                                    {
                                        if (vm == null)
                                        {
                                            return;
                                        }

                                        // Favourites are already stored, so only other players are
                                        // added to the remembered history.
                                        if (vm.IsNotFavourite)
                                        {
                                            this.SearchHistoryFacade.AddToRemembered(vm.Model);
                                        }

                                        // Any type other than Default means the user is choosing a
                                        // player for a comparison, not opening a profile.
                                        if (this.ComparisionType != ComparisionSelectionType.Default)
                                         {
                                             var uriBuilder = new UriBuilder<ProfileComparision.ProfilePageViewModel>();
                                             // If comparision from search history was activate
                                             // we need to store selected account id in singleton
                                             // because the whole instance of current view model would be lost
                                             try
                                             {
                                                 // Default cannot reach this switch because of the
                                                 // check above; any other unlisted value throws
                                                 // InvalidOperationException.
                                                 switch (this.ComparisionType)
                                                 {
                                                     case ComparisionSelectionType.First:
                                                         // These cases read the captured vm, so a selection
                                                         // changed in between does not count.
                                                         this._comparisionSession.FirstAccountId = vm.AccountId;
                                                         break;
                                                     case ComparisionSelectionType.Second:
                                                         this._comparisionSession.SecondAccountId = vm.AccountId;
                                                         break;
                                                     case ComparisionSelectionType.Profile:
                                                         // Profile pairs the profile the comparison
                                                         // started from with the newly picked player.
                                                         this._comparisionSession.FirstAccountId = this.CompareUserIdFromProfile;
                                                         this._comparisionSession.SecondAccountId = vm.AccountId;
                                                         break;
                                                     default:
                                                         throw new InvalidOperationException();
                                                 }
                                             }
                                             finally
                                             {
                                                 // The finally block ends the busy state started in
                                                 // PickupProfile, even when the switch throws.
                                                 this.StopBusiness();
                                             }

                                             // Resetting to Default means the next pick opens a
                                             // profile unless a comparison type is set again.
                                             this.ComparisionType = ComparisionSelectionType.Default;

                                             this.NavigateOnUIThread(() => uriBuilder);

                                             return;
                                         }

                                        // The normal path opens the picked player's profile,
                                        // passing nickname and account id as navigation
                                        // parameters.
                                        this.NavigateOnUIThread(
                                            () => new UriBuilder<Profile.ProfilePageViewModel>().WithParam(u => u.UserNickName, vm.NickName).WithParam(u => u.UserAccountId, vm.AccountId));
                                    }, message);
        }
    }
}
