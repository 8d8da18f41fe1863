/*
 * Holds the identity returned after sign-in: nickname, numeric account id and session id. All
 * three members are required, so a payload missing any of them fails deserialization.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class AuthenticatedUserData
    {
        [DataMember(Name = "nick", IsRequired = true)]
        public string NickName { get; set; }

        [DataMember(Name = "account_id", IsRequired = true)]
        public long AccountId { get; set; }

        [DataMember(Name = "session_id", IsRequired = true)]
        public string SessionId { get; set; }
    }
}
