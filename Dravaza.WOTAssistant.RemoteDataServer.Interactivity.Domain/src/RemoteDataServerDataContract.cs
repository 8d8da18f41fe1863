/*
 * Defines data contracts for a player's public information, which a data contract serializer reads
 * and writes. UserPublicInfoData nests clan, achievements, ratings, vehicles, experience, battles
 * and summary sections. Every member is marked IsRequired, so input that lacks any listed key is
 * rejected rather than left at a default. Members bind by their Name string, not by their property
 * name, so the keys must match the wire format exactly.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    /// <summary>
    /// Holds four required whole-game counters as long values, so large totals do not overflow an
    /// int.
    /// </summary>
    [DataContract]
    public class GeneralSummaryData
    {
        [DataMember(IsRequired = true, Name = "wins")]
        public long WinsValue { get; set; }

        [DataMember(IsRequired = true, Name = "losses")]
        public long LossesValue { get; set; }

        [DataMember(IsRequired = true, Name = "battles_count")]
        public long BattlesCountValue { get; set; }

        [DataMember(IsRequired = true, Name = "survived_battles")]
        public long SurvivedInBattlesValue { get; set; }
    }

    [DataContract]
    public class RatingData
    {
        /// <summary>
        /// Place is nullable. IsRequired only demands that the key be present, so "place": null
        /// still deserializes, while Value must hold a number.
        /// </summary>
        [DataMember(IsRequired = true, Name = "place")]
        public long? Place { get; set; }

        [DataMember(IsRequired = true, Name = "value")]
        public long Value { get; set; }
    }

    /// <summary>
    /// Groups eleven ratings, each a RatingData place/value pair, and all eleven keys must appear.
    /// Several property names differ from their keys: ctf_points binds to BaseCapturePointsData and
    /// frags binds to EnemiesDefeatedData. Renaming a property therefore leaves the wire format
    /// unchanged, but editing a Name string breaks it.
    /// </summary>
    [DataContract]
    public class RatingsData
    {
        [DataMember(IsRequired = true, Name = "integrated_rating")]
        public RatingData IntegratedRatingData { get; set; }

        [DataMember(IsRequired = true, Name = "battle_avg_performance")]
        public RatingData BattleAveragePerformanceData { get; set; }

        [DataMember(IsRequired = true, Name = "battle_avg_xp")]
        public RatingData BattleAverageXpData { get; set; }

        [DataMember(IsRequired = true, Name = "battle_wins")]
        public RatingData BattleWinsData { get; set; }

        [DataMember(IsRequired = true, Name = "battles")]
        public RatingData BattlesData { get; set; }

        [DataMember(IsRequired = true, Name = "ctf_points")]
        public RatingData BaseCapturePointsData { get; set; }

        [DataMember(IsRequired = true, Name = "damage_dealt")]
        public RatingData DamageDealtData { get; set; }

        [DataMember(IsRequired = true, Name = "dropped_ctf_points")]
        public RatingData BaseDefencePointsData { get; set; }

        [DataMember(IsRequired = true, Name = "frags")]
        public RatingData EnemiesDefeatedData { get; set; }

        [DataMember(IsRequired = true, Name = "spotted")]
        public RatingData EnemiesSpottedData { get; set; }

        [DataMember(IsRequired = true, Name = "xp")]
        public RatingData GeneralXpData { get; set; }
    }

    [DataContract]
    public class UserPublicInfoData
    {
        [DataMember(IsRequired = true, Name = "name")]
        public string NickName { get; set; }

        [DataMember(IsRequired = true, Name = "created_at")]
        public double CreatedAt { get; set; }

        [DataMember(IsRequired = true, Name = "clan")]
        public ClanInfo ClanInfoData { get; set; }

        [DataMember(IsRequired = true, Name = "achievements")]
        public Achievements AchievementsData { get; set; }

        [DataMember(IsRequired = true, Name = "ratings")]
        public RatingsData Ratings { get; set; }

        /// <summary>
        /// An empty array satisfies IsRequired, but a missing "vehicles" key fails deserialization.
        /// </summary>
        [DataMember(IsRequired = true, Name = "vehicles")]
        public Vehicle[] Vehicles { get; set; }

        [DataMember(IsRequired = true, Name = "experience")]
        public ExperienceSummaryData ExperienceSummary { get; set; }

        [DataMember(IsRequired = true, Name = "battles")]
        public BattlesSummaryData BattlesSummary { get; set; }

        [DataMember(IsRequired = true, Name = "summary")]
        public GeneralSummaryData GeneralSummary { get; set; }
    }

    [DataContract]
    public class Vehicle
    {
        [DataMember(IsRequired = true, Name = "localized_name")]
        public string LocalizedName { get; set; }

        [DataMember(IsRequired = true, Name = "name")]
        public string Name { get; set; }

        [DataMember(IsRequired = true, Name = "nation")]
        public string Nation { get; set; }

        [DataMember(IsRequired = true, Name = "level")]
        public int Level { get; set; }

        /// <summary>
        /// The key "class" is a C# keyword, so it binds to a property called Type through Name.
        /// </summary>
        [DataMember(IsRequired = true, Name = "class")]
        public string Type { get; set; }

        [DataMember(IsRequired = true, Name = "image_url")]
        public string VehicleImageRelativeUrl { get; set; }

        /// <summary>
        /// The key here is "battle_count", while GeneralSummaryData uses "battles_count". Each must
        /// keep its own spelling to match its input.
        /// </summary>
        [DataMember(IsRequired = true, Name = "battle_count")]
        public long BattlesCount { get; set; }

        [DataMember(IsRequired = true, Name = "win_count")]
        public long WinsCount { get; set; }
    }
}
