/*
 * Holds clan membership data: the "since" value read as a double and the role text stored in
 * Position. Both members are required.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class ClanMembership
    {
        [DataMember(Name = "since", IsRequired = true)]
        public double Since { get; set; }

        [DataMember(Name = "role", IsRequired = true)]
        public string Position { get; set; }
    }
}
