/*
 * Holds experience figures: total, per-battle average and maximum, each a required long. The
 * average arrives already computed, and nothing in this class derives it from the total.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class ExperienceSummaryData
    {
        [DataMember(Name = "xp", IsRequired = true)]
        public long XpValue { get; set; }

        [DataMember(Name = "battle_avg_xp", IsRequired = true)]
        public long BattleAverageXpValue { get; set; }

        [DataMember(Name = "max_xp", IsRequired = true)]
        public long MaxXpValue { get; set; }
    }
}
