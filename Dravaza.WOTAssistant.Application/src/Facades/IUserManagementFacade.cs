/*
 * Contract for a disposable service that holds the signed-in user's account id, session and
 * session details, answers public-info lookups and "is this me" checks, keeps a set of tracked
 * account ids, and starts authentication and account data loads. The Try methods report success
 * through their bool result, while the Async methods return nothing at all.
 */
namespace Dravaza.WOTAssistant.Application.Facades
{
    using System;

    using Dravaza.WOTAssistant.Domain;
    using Dravaza.WOTAssistant.Domain.Authentication;

    public interface IUserManagementFacade : IDisposable
    {
        long AuthenticatedUserAccountId { get; }

        SessionDetails AuthenticatedUserInfo { get; }

        Session AuthenticatedUserSession { get; }

        bool TryGetAuthenticatedUserPublicInfo(out UserPublicInfo info);

        bool TryGetUserPublicInfo(long userKey, out UserPublicInfo info);

        bool IsAuthenticatedUserAccountId(long accountId);

        void AddUserAccountToTracking(long accountId);

        void RemoveUserAccountToTracking(long accountId);

        /// <summary>
        /// Returns nothing; the login page instead reacts to later load-completed messages to move
        /// on after sign-in.
        /// </summary>
        void AuthenticateUserAsync(Credentials credentials);

        void LoadPublicUserInfoAsync(long accountId);

        void LoadUserPeriodStatisticsAsync(long accountId);

        void LoadUserPrivateAccountInfoAsync(long accountId);
    }
}
