/*
 * Per-vehicle record that combines the vehicle's description with its battle and win counts, as
 * plain settable properties with no logic.
 */
using System;

namespace Dravaza.WOTAssistant.Domain
{
    public class VehicleStatistics : IVehicleStatistics
    {
        public string LocalizedName { get; set; }

        #region Implementation of IVehicle

        public string Name { get; set; }
        public string Nation { get; set; }
        public Uri NationFlagUri { get; set; }
        public int Level { get; set; }
        public Uri VehicleImageUri { get; set; }

        #endregion

        #region Implementation of IVehicleStatistics

        /// <summary>
        /// These raw counts are what VehiclesAverageStatistics sums to produce its group totals.
        /// </summary>
        public long BattlesCount { get; set; }
        public long WinsCount { get; set; }

        #endregion
    }
}
