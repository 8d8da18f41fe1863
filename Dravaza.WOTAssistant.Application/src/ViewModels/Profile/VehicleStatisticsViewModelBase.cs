/*
 * Provides a generic base for vehicle statistics view models that show a battle count and a win
 * percentage. A derived class adds a list of per-vehicle view models. ReinitializeCurrent formats
 * the current battle and win counts as display strings. ReinitializeStatistics passes the current
 * and statistics objects to the two items. VehiclesAverageStatisticsViewModel rebuilds its Items
 * list from Current on the UI thread and then matches statistics entries to those items by name.
 */
using System.Linq;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Localization;
using Tequila.Phone.Extensions;

namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    public class VehicleStatisticsViewModelBase<T> : StatisticsViewModelBase<T, T>
        where T: class, IBattleWinsStatistics
    {
        private StatisticsItemViewModel _winsPercentage;
        private StatisticsItemViewModel _battlesCount;

        /// <summary>
        /// Protected so the derived class can pass the same flag to the per-vehicle view models it
        /// creates.
        /// </summary>
        protected readonly bool _hasStatistics;
        public VehicleStatisticsViewModelBase(bool hasStatistics)
        {
            _hasStatistics = hasStatistics;
            _winsPercentage = new StatisticsItemViewModel(hasStatistics);
            _battlesCount = new StatisticsItemViewModel(hasStatistics);
        }

        public StatisticsItemViewModel WinsPercentage
        {
            get { return _winsPercentage; }
            set
            {
                _winsPercentage = value ?? new StatisticsItemViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => WinsPercentage);
            }
        }

        public StatisticsItemViewModel BattlesCount
        {
            get { return _battlesCount; }
            set
            {
                _battlesCount = value ?? new StatisticsItemViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => BattlesCount);
            }
        }

        protected override void ReinitializeCurrent()
        {
            var dravazaVehicleStat = Current;

            var localBattlesCount = dravazaVehicleStat.BattlesCount;
            var localBattleWinsCount = dravazaVehicleStat.WinsCount;

            BattlesCount.CurrentValue = localBattlesCount.ToCultureAwareIntegerString();

            // Zero battles gives 0 instead of a division by zero, and zero wins also goes straight
            // to 0. Example: 45 wins out of 90 battles gives 0.5, which is then formatted as a
            // percentage.
            WinsPercentage.CurrentValue = (localBattlesCount > 0 && localBattleWinsCount > 0
                                               ? (double) localBattleWinsCount/localBattlesCount
                                               : 0d).ToCultureAwarePercentage();
        }

        protected override void ReinitializeStatistics()
        {
            var current = Current;
            var statistics = Statistics;

            // The battle item gets two plain counts, while the win item gets both whole objects,
            // because a percentage needs both the win count and the battle count.
            BattlesCount.UpdateNumberStatistics(current.BattlesCount, statistics.BattlesCount);
            WinsPercentage.UpdatePercentageStatistics(current, statistics);
        }

        public override void ClearStatistics()
        {
            BattlesCount.ClearStatistics();
            WinsPercentage.ClearStatistics();
        }

        public override void Clear()
        {
            BattlesCount.Clear();
            WinsPercentage.Clear();
        }
    }

    public class VehiclesAverageStatisticsViewModel : VehicleStatisticsViewModelBase<IVehiclesAverageStatistics>
    {
        private readonly IObservableCollection<VehicleStatisticsViewModel> _items = new BindableCollection<VehicleStatisticsViewModel>();
        public VehiclesAverageStatisticsViewModel(bool hasStatistics) : base(hasStatistics)
        {
        }

        public IObservableCollection<VehicleStatisticsViewModel> Items
        {
            get { return _items; }
        }

        protected override void ReinitializeCurrent()
        {
            base.ReinitializeCurrent();
            // Select is lazy, so the per-vehicle view models are created when the UI-thread loop
            // enumerates it, not at this line.
            var items = Current.Items.Select(e => new VehicleStatisticsViewModel(e, _hasStatistics));
            // The bound collection is changed only on the UI thread, and clearing and refilling it
            // happen in a single callback.
            Execute.OnUIThread(() =>
                                   {
                                       _items.Clear();
                                       foreach (var item in items)
                                       {
                                           _items.Add(item);
                                       }
                                   });
        }

        protected override void ReinitializeStatistics()
        {
            base.ReinitializeStatistics();

            var statistics = Statistics;
            // Statistics entries are matched to existing items by name, ignoring case. An entry
            // with no matching item is skipped, and when several items share a name, only the
            // first is updated.
            foreach (var statEntity in statistics.Items)
            {
                var name = statEntity.Name;
                var associatedItem = Items.Where(e => e.Name.Equals(name, System.StringComparison.OrdinalIgnoreCase)).
                    FirstOrDefault();
                if (associatedItem != null)
                {
                    associatedItem.UpdateStatistics(statEntity);
                }
            }
        }

        public override void ClearStatistics()
        {
            // Per-vehicle statistics are cleared first, then the base clears its own battle and
            // win items. The list itself keeps its items.
            foreach (var item in _items)
            {
                item.ClearStatistics();
            }
            base.ClearStatistics();
        }

        public override void Clear()
        {
            // The list is emptied on the UI thread because it is bound to the view. After that,
            // the base resets the battle and win items.
            Execute.OnUIThread(() => _items.Clear());
            base.Clear();
        }
    }
}
