/*
 * Account identity returned for a signed-in session.
 */
namespace Dravaza.WOTAssistant.Domain.Authentication
{
    public class SessionDetails
    {
        public string NickName { get; set; }
        public long AccountId { get; set; }
        public string SessionId { get; set; }

        /// <summary>
        /// Valid only with a non-empty nickname and session id and an account id above zero.
        /// </summary>
        public bool IsValid { get { return !string.IsNullOrEmpty(NickName) && AccountId > 0 && !string.IsNullOrEmpty(SessionId); } }
    }
}
