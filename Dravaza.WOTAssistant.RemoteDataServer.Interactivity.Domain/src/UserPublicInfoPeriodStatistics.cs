/*
 * Pairs one statistics snapshot with the "hours_ago" count read as a long. Both members are
 * required by the contract.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class UserPublicInfoPeriodStatistics
    {
        [DataMember(Name = "stats", IsRequired = true)]
        public UserPublicInfoData StatsData { get; set; }

        [DataMember(Name = "hours_ago", IsRequired = true)]
        public long HoursAgo { get; set; }
    }
}
