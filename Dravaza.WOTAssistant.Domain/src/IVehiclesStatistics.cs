/*
 * Splits vehicle statistics into five class groups, light, medium and heavy tanks plus Spgs and
 * AtSpgs, each with its own totals.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public interface IVehiclesStatistics
    {
        IVehiclesAverageStatistics LightTanks { get; set; }
        IVehiclesAverageStatistics MediumTanks { get; set; }
        IVehiclesAverageStatistics HeavyTanks { get; set; }
        IVehiclesAverageStatistics Spgs { get; set; }
        IVehiclesAverageStatistics AtSpgs { get; set; }
    }
}
