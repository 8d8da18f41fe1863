/*
 * Drives the player search page, which shows either the remembered search history or paged results
 * of a name search, depending on the session's mode. Search checks the query against a pattern,
 * resets paging and schedules a background call to the history facade. The completed-message
 * handler adds each returned page to the list, moves the page number on and clears the busy state.
 * SearchMoreUsers asks for the next page the same way, while OnActivate reloads the history list
 * in history mode. Favourite changes update the flag on the row view model, and in history mode a
 * row just added to favourites is removed from the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Caliburn.Micro;
using Microsoft.Phone.Reactive;
using Dravaza.WOTAssistant.Application.Facades;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Application.Messages;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public class SearchUsersPageViewModel : UserSearchHistoryBasedViewModelBase,IHandle<SearchUsersCompletedMessage>
    {
        /// <summary>
        /// Size of each requested page. A page shorter than this ends paging.
        /// </summary>
        private const int DefaultLimit = 20;
        /// <summary>
        /// Allows only ASCII letters, digits and underscores. Because of the asterisk, an empty
        /// string also matches.
        /// </summary>
        private const string SearchInputValidationPattern = @"^[a-zA-Z0-9_]*$";

        /// <summary>
        /// Page index passed to the facade. Search resets it to zero, and it goes up only after a
        /// full page arrives.
        /// </summary>
        private int _pageNumber;

        private bool _isClearOptionEnabled;
        private readonly IObservableCollection<UserSearchHistoryEntityViewModel> _searchFavouriteModels = new BindableCollection<UserSearchHistoryEntityViewModel>();
        private bool _hasDataForLoading = true;
        /// <summary>
        /// Handle to the pending background search, kept so that a new request or deactivation can
        /// dispose it first.
        /// </summary>
        private IDisposable _scheduledTask;


        public SearchUsersPageViewModel(SearchSession searchSession, ComparisionSession comparisionSession, IUserManagementFacade userManagementFacade, IUserSearchHistoryFacade searchHistoryFacade)
            : base(searchSession, comparisionSession, userManagementFacade, searchHistoryFacade)
        { }

        /// <summary>
        /// The getter reads _hasDataForLoading, which starts as true and means there are more pages to
        /// fetch.
        /// </summary>
        public bool HasDataForLoading
        {
            get { return _hasDataForLoading; }
            set
            {
                _hasDataForLoading = value;
                NotifyOfPropertyChange(() => HasDataForLoading);
            }
        }

        public string QueryText
        {
            // Stored on SearchSession, not in a field of this class, so setting it to null in
            // OnActivate also clears the session's query.
            get { return SearchSession.QueryText; }
            set
            {
                SearchSession.QueryText = value;
                NotifyOfPropertyChange(() => QueryText);
            }
        }

        public IObservableCollection<UserSearchHistoryEntityViewModel> Users
        {
            get { return _searchFavouriteModels; }
        }

        public void SearchMoreUsers()
        {
            // Does nothing while a search is running, after the last page, or with no query, so
            // repeated calls do not start overlapping requests.
            if (IsBusy || !HasDataForLoading || string.IsNullOrEmpty(QueryText))
            {
                return;
            }
            IsLoadingData = true;
            ScheduleSearchTask();
        }

        public void Search()
        {
            var regularExpression = new Regex(SearchInputValidationPattern);
            // Validation comes first, and a null query passes it. A query that does not match
            // publishes a validation message and is not searched, even when the page is busy.
            if(QueryText != null && !regularExpression.IsMatch(QueryText))
            {
                Event.Publish(new SearchInputValidationMessage());
                return;
            }
            if (IsBusy || string.IsNullOrEmpty(QueryText))
            {
                return;
            }
            // A new search empties the list and resets paging. Switching to search mode keeps
            // OnActivate from reloading the history next time.
            StartBusiness();
            _searchFavouriteModels.Clear();

            IsClearOptionEnabled = false;
            SearchSession.Mode = SearchSession.SearchSessionMode.Search;

            _pageNumber = 0;
            HasDataForLoading = true;
            ScheduleSearchTask();
        }

        public void ClearSearchHistory()
        {
            SearchHistoryFacade.ClearRememberedMembers();
            _searchFavouriteModels.Clear();
            IsClearOptionEnabled = false;
        }

        public bool IsClearOptionEnabled
        {
            get { return _isClearOptionEnabled; }
            set
            {
                _isClearOptionEnabled = value;
                NotifyOfPropertyChange(() => IsClearOptionEnabled);
            }
        }

        public override void AddToFavourites(UserSearchHistoryEntityViewModel viewModel)
        {
            base.AddToFavourites(viewModel);
            Update(viewModel, true);
            // The row is removed from the list only in history mode. In search mode it stays, and
            // only its favourite flag changes.
            if (SearchSession.Mode != SearchSession.SearchSessionMode.History || viewModel == null)
            {
                return;
            }
            _searchFavouriteModels.Remove(viewModel);
            // When the last row is removed, the clear-history option is turned off.
            if (_searchFavouriteModels.Count <= 0)
            {
                IsClearOptionEnabled = false;
            }
        }

        public override void DeleteFromFavourites(UserSearchHistoryEntityViewModel viewModel)
        {
            base.DeleteFromFavourites(viewModel);
            Update(viewModel, false);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            CurrentUser = null;
            // In history mode the list is rebuilt from the remembered members on every activation,
            // after paging is stopped and the query is cleared.
            if (SearchSession.Mode == SearchSession.SearchSessionMode.History)
            {
                IsLoadingData = false;
                HasDataForLoading = false;
                QueryText = null;
                _searchFavouriteModels.Clear();
                var users = SearchHistoryFacade.GetRememberedMembers().ToList();
                IsClearOptionEnabled = users.Count > 0;
                foreach (var member in users)
                {
                    _searchFavouriteModels.Add(new UserSearchHistoryEntityViewModel(member));
                }
                return;
            }
            IsClearOptionEnabled = false;
        }

        protected override void OnActivated(ActivationEventArgs e)
        {
            base.OnActivated(e);
            IsLoadingData = false;
        }
        protected override void OnDeactivate(bool close)
        {
            // The pending search is disposed before deactivation, so a search that has not started
            // yet is cancelled once the page is left.
            DisposeSearchTask();
            base.OnDeactivate(close);
        }

        private void ScheduleSearchTask()
        {
            DisposeSearchTask();
            // The lambda reads QueryText and _pageNumber when it runs on the thread pool, not when
            // it is scheduled. The call's return value is thrown away.
            _scheduledTask = Scheduler.ThreadPool.Schedule(() => SearchHistoryFacade.SearhMembersAsync(QueryText, _pageNumber, DefaultLimit));
        }

        private void DisposeSearchTask()
        {
            if (_scheduledTask != null)
            {
                _scheduledTask.Dispose();
                _scheduledTask = null;
            }
        }

        private static void Update(UserSearchHistoryEntityViewModel viewModel, bool isFavourite)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }
            viewModel.IsFavourite = isFavourite;
        }

        public void Handle(SearchUsersFailureMessage message)
        {
            // On failure only the busy and loading state is reset. The list and the page number
            // stay as they were.
            HandleIfActive(m => StopBusiness(withDataLoading: true), message);
        }
        public void Handle(SearchUsersCompletedMessage message)
        {
            HandleIfActive(m =>
                               {
                                   // A null message skips the merge but still disposes the task
                                   // and clears the busy state.
                                   if (m != null)
                                   {
                                       HandleResult(m.Users);
                                   }
                                   DisposeSearchTask();
                                   StopBusiness(withDataLoading: true);
                               }, message);
        }

        private void HandleResult(PagedResult<Member> users)
        {
            // A missing result ends paging and leaves the list unchanged.
            if (users == null || users.Items == null)
            {
                HasDataForLoading = false;
                return;
            }
            var searchedMembers = users.Items.ToList();
            // With the limit of 20, a page of 20 moves on to the next page number, while a page of
            // 7 means the results are used up and HasDataForLoading is turned off.
            if (searchedMembers.Count < DefaultLimit)
            {
                HasDataForLoading = false;
            }
            else
            {
                _pageNumber++;
            }
            MergeFavouritesAndSearchedUsers(searchedMembers);
        }

        /// <summary>
        /// Appends the found players to the list, each marked when it is among the favourites.
        /// </summary>
        private void MergeFavouritesAndSearchedUsers(List<Member> searchedMembers)
        {
            foreach (var member in searchedMembers)
            {
                // Favourites are matched by AccountId, with one linear scan of FavouriteUsers for
                // each found member.
                var isFavourite = FavouriteUsers.Any(e => e.AccountId == member.AccountId);
                _searchFavouriteModels.Add(new UserSearchHistoryEntityViewModel(member, isFavourite));
            }
        }
    }
}
