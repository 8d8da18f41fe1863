/*
 * Contract for the lists of favourite and remembered members: reading, adding and removing
 * entries, clearing the remembered list, and starting a paged member search.
 */
namespace Dravaza.WOTAssistant.Application.Facades
{
    using System.Collections.Generic;

    using Dravaza.WOTAssistant.Application.Models;
    using Dravaza.WOTAssistant.Domain;

    public interface IUserSearchHistoryFacade
    {
        IEnumerable<Member> GetFavouriteMembers();

        IEnumerable<Member> GetRememberedMembers();

        UserSearchHistoryEntity AddToFavourites(Member member);

        UserSearchHistoryEntity AddToRemembered(Member member);

        bool DeleteFromFavourites(long accountId);

        bool DeleteFromFavourites(Member member);

        void ClearRememberedMembers();

        /// <summary>
        /// The name is spelled as declared, and implementers must match it; no results are returned
        /// from this call.
        /// </summary>
        void SearhMembersAsync(string query, int page, long limit);
    }
}
