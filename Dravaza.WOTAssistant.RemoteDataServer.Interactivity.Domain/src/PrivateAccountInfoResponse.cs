/*
 * Wraps private account data in a reply. Success means the inherited ok-status check passed and
 * Result is not null.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class PrivateAccountInfoResponse : Response
    {
        [DataMember(Name = "result", IsRequired = false)]
        public PrivateAccountInfoData Result { get; set; }

        public override bool Success
        {
            get
            {
                return base.Success && (Result != null);
            }
        }
    }
}
