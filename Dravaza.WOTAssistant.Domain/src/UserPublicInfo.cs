/*
 * Full public profile of one account: the member identity inherited from Member, plus general,
 * battle and experience summaries, ratings and five vehicle-class groups.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.Domain
{
    /// <summary>
    /// KnownType lets data contract serialization handle the interface-typed vehicle groups when
    /// they hold VehiclesAverageStatistics.
    /// </summary>
    [KnownType(typeof(VehiclesAverageStatistics))]
    public class UserPublicInfo : Member, IUserPublicInfo
    {
        public GeneralSummary GeneralSummary { get; set; }
        public BattlesSummary BattlesSummary { get; set; }
        public ExperienceSummary ExperienceSummary { get; set; }
        public Ratings Ratings { get; set; }
        public IVehiclesAverageStatistics LightTanks { get; set; }
        public IVehiclesAverageStatistics MediumTanks { get; set; }
        public IVehiclesAverageStatistics HeavyTanks { get; set; }
        public IVehiclesAverageStatistics Spgs { get; set; }
        public IVehiclesAverageStatistics AtSpgs { get; set; }
    }
}
