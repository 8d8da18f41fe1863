/*
 * Declares an event-based user search: SearchUsers returns void, and a page of Member results
 * arrives through SearchUsersCompleted, with failure or cancellation reported through the other
 * events.
 */
using System;
using System.Observable.Extension;
using Tequila.Phone.Reactive.Extensions;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;

namespace Dravaza.WOTAssistant.Application.Services
{
    public interface IUsersSearchService
    {
        event EventHandler<EventArgs<PagedResult<Member>>> SearchUsersCompleted;
        event EventHandler<ServiceErrorEventArgs> SearchUsersFailed;
        event EventHandler<EventArgs> SearchUsersCancelled;

        void SearchUsers(Session session, UsersSearchParameters usersSearchParameters);
    }
}
