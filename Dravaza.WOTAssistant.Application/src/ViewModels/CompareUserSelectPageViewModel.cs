/*
 * Lets the user pick an account to compare, from the signed-in account, favourites or remembered
 * search history. It starts loading that account's public info, and when the load-completed
 * message arrives it stores the account ids in the shared comparison session and navigates to the
 * profile comparison page. OnActivate refills the favourite and history lists on each activation.
 * NavigateToCompare marks the page busy and starts the load, and OnLoadUserPublicInfoCompleted
 * clears busy in a finally block, so the two form a pair. ComparisionSelectionType decides which
 * session slot the chosen account fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.Facades;
using Dravaza.WOTAssistant.Application.Messages;
using Dravaza.WOTAssistant.Domain;
using System.Linq.Expressions;
using Dravaza.WOTAssistant.Localization;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public class CompareUserSelectPageViewModel : ConductorViewModel, IHandle<LoadUserPublicInfoCompletedMessage>
    {
        /// <summary>
        /// AddToList replaces the contents in place on each activation, so the instance a view is
        /// bound to never changes.
        /// </summary>
        readonly IObservableCollection<IMemberViewModel> _favouriteUsers = new BindableCollection<IMemberViewModel>();
        readonly IObservableCollection<IMemberViewModel> _historyUsers = new BindableCollection<IMemberViewModel>();
        /// <summary>
        /// Not readonly: OnActivate swaps in a new collection and raises a change notification for
        /// LoggedUser, so a view already bound to the old instance binds the new one.
        /// </summary>
        private IObservableCollection<IMemberViewModel> _loggedUser = new BindableCollection<IMemberViewModel>();
        readonly IUserSearchHistoryFacade _searchHistoryFacade;
        readonly IUserManagementFacade _userManagementFacade;

        /// <summary>
        /// This is read when the load completes, not when it starts, so the stored account id is
        /// whatever is selected at that moment.
        /// </summary>
        private IMemberViewModel _currentUser;
        private readonly SearchSession _searchSession;
        private readonly ComparisionSession _comparisionSession;

        public CompareUserSelectPageViewModel(SearchSession searchSession, ComparisionSession comparisionSession, IUserManagementFacade userManagementFacade,
            IUserSearchHistoryFacade searchHistoryFacade)
        {
            if (searchSession == null) throw new ArgumentNullException("searchSession");
            if (comparisionSession == null) throw new ArgumentNullException("comparisionSession");
            if (userManagementFacade == null)
                throw new ArgumentNullException("userManagementFacade");
            if (searchHistoryFacade == null)
                throw new ArgumentNullException("searchHistoryFacade");
            _searchSession = searchSession;
            _comparisionSession = comparisionSession;
            _userManagementFacade = userManagementFacade;
            _searchHistoryFacade = searchHistoryFacade;
        }

        /// <summary>
        /// Non-zero when the page was opened from a profile; that account then fills the left side
        /// in Profile mode.
        /// </summary>
        public long CompareUserIdFromProfile { get; set; }

        protected long OwnerId
        {
            get { return _userManagementFacade.AuthenticatedUserAccountId; }
        }

        public IObservableCollection<IMemberViewModel> FavouriteUsers
        {
            get { return _favouriteUsers; }
        }

        public IObservableCollection<IMemberViewModel> HistoryUsers 
        {
            get { return _historyUsers; }
        }

        public IObservableCollection<IMemberViewModel> LoggedUser
        {
            get { return _loggedUser; }
        }

        public IMemberViewModel CurrentUser
        {
            get { return _currentUser; }
            set
            {
                _currentUser = value;
                NotifyOfPropertyChange(() => CurrentUser);
            }
        }

        public bool IsMemberVisible
        {
            // True only when no profile account was passed in. For example, a
            // CompareUserIdFromProfile of 0 gives true and 12345 gives false.
            get { return CompareUserIdFromProfile == 0; }
        }

        public bool IsFavouritesHeaderVisible
        {
            // True when there are no favourites. The collection raises no change notification for
            // this property, so OnActivate raises it after refilling.
            get { return _favouriteUsers.Count == 0; }
        }

        public bool IsHistoryUsersHeaderVisible
        {
            get { return _historyUsers.Count == 0; }
        }

        /// <summary>
        /// Selects which session slot OnLoadUserPublicInfoCompleted fills: First, Second, or both
        /// for Profile. Any other value skips navigation.
        /// </summary>
        public ComparisionSelectionType ComparisionSelectionType { get; set; }

        protected override void OnActivate()
        {
            base.OnActivate();

            UserPublicInfo userInfo;
            // The logged-in list is replaced only when public info for the signed-in account is
            // available; otherwise the previous collection stays bound.
            if (_userManagementFacade.TryGetAuthenticatedUserPublicInfo(out userInfo))
            {
                // Relies on a conversion from UserPublicInfo to Member.
                Member member = userInfo;
                using (var user = new MemberViewModel())
                {
                    user.Update(member, false);
                    _loggedUser = new BindableCollection<IMemberViewModel> { user };
                    NotifyOfPropertyChange(() => LoggedUser);
                }
            }
            {
                // Both lists are materialised before AddToList clears and refills the targets, so
                // repeated activations do not accumulate duplicates.
                var favouriteMembers = _searchHistoryFacade.GetFavouriteMembers().ToList();
                var rememberedMembers = _searchHistoryFacade.GetRememberedMembers().ToList();
                AddToList(favouriteMembers, _favouriteUsers);
                AddToList(rememberedMembers, _historyUsers);
                NotifyOfPropertyChange(() => IsFavouritesHeaderVisible);
                NotifyOfPropertyChange(() => IsHistoryUsersHeaderVisible);
            }
        }

        public void NavigateToCompare()
        {
            NavigateToCompareScreen(CurrentUser);
        }

        public void NavigateToSearchUsers()
        {
            // The mode is set on the shared search session before navigating, so the search page
            // opens in history mode.
            _searchSession.Mode = SearchSession.SearchSessionMode.History;

            // Copied to a local so the navigation lambda captures this value rather than reading
            // the property whenever the lambda runs.
            var type = ComparisionSelectionType;
            // Only Profile forwards the profile account id, because only that mode puts it on
            // the left side.
            if (ComparisionSelectionType == ComparisionSelectionType.Profile)
            {
                this.NavigateOnUIThread<SearchUsersPageViewModel>(
                   () => new UriBuilder<SearchUsersPageViewModel>().WithParam(c => c.ComparisionType, type).WithParam(c => c.CompareUserIdFromProfile, CompareUserIdFromProfile)
                   );
            }
            else
            {
                this.NavigateOnUIThread<SearchUsersPageViewModel>(
                    () => new UriBuilder<SearchUsersPageViewModel>().WithParam(c => c.ComparisionType, type)
               );
            }
        }

        public void Handle(LoadUserPublicInfoCompletedMessage message)
        {
            // Delegates to HandleIfActive with OnLoadUserPublicInfoCompleted as the action; the
            // message contents are not read.
            HandleIfActive(
                msg =>
                OnLoadUserPublicInfoCompleted(), message);
        }

        private void OnLoadUserPublicInfoCompleted()
        {
            try
            {
                UriBuilder<ProfileComparision.ProfilePageViewModel> uriBuilder = new UriBuilder<ProfileComparision.ProfilePageViewModel>();

                // Example: in Profile mode, with a CompareUserIdFromProfile of 100 and a
                // CurrentUser.AccountId of 200, the session gets First 100 and Second 200.
                switch (ComparisionSelectionType)
                {
                    case ComparisionSelectionType.First:
                        _comparisionSession.FirstAccountId = CurrentUser.AccountId;
                        break;
                    case ComparisionSelectionType.Second:
                        _comparisionSession.SecondAccountId = CurrentUser.AccountId;
                        break;
                    case ComparisionSelectionType.Profile:
                        _comparisionSession.FirstAccountId = CompareUserIdFromProfile;
                        _comparisionSession.SecondAccountId = CurrentUser.AccountId;

                        break;
                    default:
                        // A null builder marks an unrecognised selection type, so no navigation
                        // happens, but the finally block still clears busy.
                        uriBuilder = null;
                        break;
                }
                if(uriBuilder != null)
                this.NavigateOnUIThread(() => uriBuilder);
            }
            finally
            {
                // Pairs with StartBusiness(false) in NavigateToCompareScreen, which returns early
                // while IsBusy is true.
                StopBusiness(false);
            }
        }

        /// <summary>
        /// Clears the target, then adds a new MemberViewModel for each non-null member in source
        /// order. A null target leaves everything untouched.
        /// </summary>
        static void AddToList(IEnumerable<Member> items, ICollection<IMemberViewModel> itemsTo)
        {
            if (itemsTo == null)
                return;
            itemsTo.Clear();
            foreach (var memberViewModel in items.Where(favouriteItem => favouriteItem != null).Select(m => new MemberViewModel(m)))
            {
                try
                {
                    itemsTo.Add(memberViewModel);
                }
                finally
                {
                    if (memberViewModel != null) memberViewModel.Dispose();
                }
            }
        }

        private void NavigateToCompareScreen(IMemberViewModel user)
        {
            // A null selection, or a call while IsBusy is true, returns without starting another
            // load.
            if (user == null || IsBusy)
                return;
            StartBusiness(false);
            // No result is awaited here. The page continues in Handle when a
            // LoadUserPublicInfoCompletedMessage arrives.
            _userManagementFacade.LoadPublicUserInfoAsync(user.AccountId);
        }
    }
}
