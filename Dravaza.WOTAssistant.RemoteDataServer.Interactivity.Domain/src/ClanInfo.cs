/*
 * Groups a player's clan data. Every part is optional, so a payload without these keys leaves
 * Membership, Details and ExtendedDetails null.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class ClanInfo
    {
        [DataMember(Name = "member", IsRequired = false)]
        public ClanMembership Membership { get; set; }

        [DataMember(Name = "clan", IsRequired = false)]
        public ClanDetails Details { get; set; }

        [DataMember(Name = "clan_ext", IsRequired = false)]
        public ClanExtendedDetails ExtendedDetails { get; set; }
    }
}
