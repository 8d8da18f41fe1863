/*
 * Carries a nickname, account id and session id, the same fields SessionDetails holds.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public class UserStatisticsInitInfo
    {
        public string NickName { get; set; }
        public long AccountId { get; set; }
        public string SessionId { get; set; }
    }
}
