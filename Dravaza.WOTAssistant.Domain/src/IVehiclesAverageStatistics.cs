/*
 * A keyed group of per-vehicle statistics that also reports battle and win totals.
 */
using System.Collections.Generic;

namespace Dravaza.WOTAssistant.Domain
{
    public interface IVehiclesAverageStatistics : IBattleWinsStatistics
    {
        string Key { get; set; }

        IEnumerable<IVehicleStatistics> Items{ get; set; }
    }
}
