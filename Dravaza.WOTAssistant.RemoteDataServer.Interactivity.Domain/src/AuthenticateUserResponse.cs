/*
 * Wraps the signed-in user's data in an authentication reply. The reply counts as successful only
 * when the inherited status check passes and Info was present.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class AuthenticateUserResponse : Response
    {
        [DataMember(Name = "info", IsRequired = false)]
        public AuthenticatedUserData Info { get; set; }

        public override bool Success
        {
            get { return base.Success && (Info != null); }
        }
    }
}
