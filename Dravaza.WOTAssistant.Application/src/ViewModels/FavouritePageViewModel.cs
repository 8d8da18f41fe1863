/*
 * Sends the user from the favourites page to the user search page. It switches the shared search
 * session into history mode and carries the current comparison type over as a navigation
 * parameter.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels
{
    #region

    using System.Diagnostics.CodeAnalysis;
    using Caliburn.Micro;
    using Domain;
    using Facades;

    #endregion

    [SuppressMessage("Microsoft.StyleCop.CSharp.NamingRules", "SA1304:NonPrivateReadonlyFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed.")]
    [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Reviewed.")]
    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Reviewed.")]
    public class FavouritePageViewModel : UserSearchHistoryBasedViewModelBase
    {
        public FavouritePageViewModel(SearchSession searchSession, ComparisionSession comparisionSession, IUserManagementFacade userManagementFacade, IUserSearchHistoryFacade searchHistoryFacade)
            : base(searchSession, comparisionSession, userManagementFacade, searchHistoryFacade)        
        {            
        }

        public void NavigateToSearchUsers()
        {
            // The mode is set before navigation starts, so the shared session is already in
            // history mode when the search page is built.
            SearchSession.Mode = SearchSession.SearchSessionMode.History;
            // The property is copied into a local, so the parameter builder passes the value read
            // at this moment rather than reading ComparisionType again later.
            var type = ComparisionType;

            this.NavigateOnUIThread<SearchUsersPageViewModel>(
                builder =>
                builder.WithParam(e => e.ComparisionType, type));
        }
    }
}
