/*
 * Extends the search-history storage for the user search page with its HasDataForLoading flag and
 * reruns the search when the page is activated after the app resumes.
 */
using Caliburn.Micro;
using Dravaza.WOTAssistant.Application.ViewModels;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles the <see cref="SearchUsersPageViewModel"/> storage.
    /// </summary>
    public class SearchUsersPageViewModelStorageHandler : UserSearchHistoryBasedViewModelBaseStorageHandler<SearchUsersPageViewModel>
    {
        public SearchUsersPageViewModelStorageHandler(IPhoneService phoneService) : base(phoneService)
        {
        }

        public override void Configure()
        {
            base.Configure();
            this.Property(e => e.HasDataForLoading).InPhoneState().RestoreAfterActivation();
        }

        /// <summary>
        /// Represents the method called when the instance is activated.
        /// </summary>
        protected override void InstanceActivated(SearchUsersPageViewModel sender)
        {
            // The search reruns only if the page is still active and the restored session is in
            // Search mode; in any other mode the restored state is left as it is.
            if (sender.IsActive && sender.SearchSession.Mode == SearchSession.SearchSessionMode.Search)
            {
                sender.Search();
            }
        }
    }
}
