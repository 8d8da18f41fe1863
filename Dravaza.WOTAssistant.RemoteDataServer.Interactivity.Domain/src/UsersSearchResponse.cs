/*
 * Carries a user search reply. Success needs an ok status and a non-null result, even when that
 * result holds zero items.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class UsersSearchResponse : Response
    {
        [DataMember(Name = "result", IsRequired = false)]
        public UsersSearchResult Result { get; set; }

        public override bool Success
        {
            get { return base.Success && (Result != null); }
        }
    }
}
