/*
 * Declares event-based loading of a user's public info and private account info. Each load method
 * returns void and reports its outcome only through its paired Completed or Failed event.
 */
using System;
using System.Observable.Extension;
using Tequila.Phone.Reactive.Extensions;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;

namespace Dravaza.WOTAssistant.Application.Services
{
    public interface IUserManagementService
    {
        event EventHandler<EventArgs<IUserPublicInfo>> LoadUserPublicInfoCompleted;
        event EventHandler<ServiceErrorEventArgs> LoadUserPublicInfoFailed;

        event EventHandler<EventArgs<PrivateAccountInfo>> LoadUserPrivateAccountInfoCompleted;
        event EventHandler<ServiceErrorEventArgs> LoadUserPrivateAccountInfoFailed;

        /// <summary>
        /// Both loads take a session plus the account id to look up, and exceptionsWhoCaresMode is
        /// false when omitted.
        /// </summary>
        void LoadUserPublicInfo(Session session, long accountId, bool exceptionsWhoCaresMode = false);
        void LoadUserPrivateAccountInfo(Session session, long accountId, bool exceptionsWhoCaresMode = false);
    }
}
