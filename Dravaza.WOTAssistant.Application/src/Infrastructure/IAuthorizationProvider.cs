/*
 * Tracks the current session and whether a user is authorized, with sign-in, sign-out and a lookup
 * of the current user's session details.
 */
namespace Dravaza.WOTAssistant.Application.Infrastructure
{
    using Dravaza.WOTAssistant.Domain;
    using Dravaza.WOTAssistant.Domain.Authentication;

    public interface IAuthorizationProvider
    {
        bool IsAuthorized { get; }

        Session Current { get; set; }

        void SignIn(Session session);

        void SignOut();

        SessionDetails GetCurrentUserPublicInfo();
    }
}
