/*
 * Holds battle totals read from a summary object: spotted, damage dealt, capture points, dropped
 * capture points and frags, each as a long. Every member is required, so a missing key fails the
 * whole read.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class BattlesSummaryData
    {
        [DataMember(Name = "spotted", IsRequired = true)]
        public long SpottedValue { get; set; }

        [DataMember(Name = "damage_dealt", IsRequired = true)]
        public long DamageDealtValue { get; set; }

        [DataMember(Name = "capture_points", IsRequired = true)]
        public long CapturePointsValue { get; set; }

        [DataMember(Name = "dropped_capture_points", IsRequired = true)]
        public long DroppedCapturePointsValue { get; set; }

        [DataMember(Name = "frags", IsRequired = true)]
        public long FragsValue { get; set; }

        /// <summary>
        /// Unlike the members around it, this value is kept as a string, so no numeric parsing
        /// happens here.
        /// </summary>
        [DataMember(Name = "hits_percents", IsRequired = true)]
        public string HitsPercentageValue { get; set; }
    }
}
