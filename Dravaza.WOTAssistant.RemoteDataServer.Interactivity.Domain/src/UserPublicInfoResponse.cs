/*
 * Wraps public user info in a reply. Success is true only when the inherited ok-status check
 * passes and Result is not null.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class UserPublicInfoResponse : Response
    {
        [DataMember(Name = "result", IsRequired = false)]
        public UserPublicInfoData Result { get; set; }

        public override bool Success
        {
            get
            {
                return base.Success && (Result != null);
            }
        }
    }
}
