/*
 * Carries loaded private account info. AccountId reads through to it and yields -1 when
 * AccountInfo is null, so no null check is needed before reading it.
 */
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Application.Services;

namespace Dravaza.WOTAssistant.Application.Messages
{
    public class LoadUserPrivateAccountInfoCompletedMessage
    {
        public long AccountId
        {
            get {
                if (AccountInfo == null)
                    return -1;

                return AccountInfo.AccountId;
            }
        }

        public PrivateAccountInfo AccountInfo { get; set; }
    }
}
