/*
 * Groups vehicle statistics under a key and computes the group's battle and win totals by summing
 * the items each time they are read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.Domain
{
    [KnownType(typeof(VehicleStatistics))]
    public class VehiclesAverageStatistics : IVehiclesAverageStatistics
    {
        private readonly List<IVehicleStatistics> _items = new List<IVehicleStatistics>();

        public VehiclesAverageStatistics()
        {
        }

        public VehiclesAverageStatistics(IEnumerable<IVehicleStatistics> items)
        {
            if(items!=null)
            _items.AddRange(items);
        }

        public string Key { get; set; }

        /// <summary>
        /// Recomputed on every read, and assignments are ignored; for example, items with 10 and 5
        /// battles report 15, and an empty list reports 0.
        /// </summary>
        public long BattlesCount { get { return _items.Sum(e => e.BattlesCount); } set{} }

        public long WinsCount { get { return _items.Sum(e => e.WinsCount);} set { } }

        public IEnumerable<IVehicleStatistics> Items 
        {
            get { return _items; }
            // Assigning replaces the list's contents, and null leaves it empty.
            set { _items.Clear(); if (value!=null)
                _items.AddRange(value); }
        }
    }
}
