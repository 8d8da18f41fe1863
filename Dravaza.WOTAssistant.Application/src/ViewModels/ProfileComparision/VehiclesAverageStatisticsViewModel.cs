/*
 * Compares one vehicle-class summary for two players side by side. It turns the left and right
 * models' battle and win counts into display strings plus flags that say which side is better.
 * Reinitialize works out a win ratio for each side and leaves it null when that side is missing or
 * has no battles or no wins. The private helpers turn nulls into null strings and decide the
 * better flags. When both models are null, the two items are cleared and refreshed instead.
 */
using Tequila.Phone.Extensions;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision
{
    public class VehiclesAverageStatisticsViewModel : ComparisionViewModelBase<IVehiclesAverageStatistics>
    {
        private ComparisionItemViewModel _battlesCount = new ComparisionItemViewModel();
        private ComparisionItemViewModel _winsPercentage = new ComparisionItemViewModel();

        public ComparisionItemViewModel BattlesCount
        {
            get { return _battlesCount; }
            set
            {
                _battlesCount = value ?? new ComparisionItemViewModel();
                NotifyOfPropertyChange(() => BattlesCount);
            }
        }

        public ComparisionItemViewModel WinsPercentage
        {
            get { return _winsPercentage; }
            set
            {
                _winsPercentage = value ?? new ComparisionItemViewModel();
                NotifyOfPropertyChange(() => WinsPercentage);
            }
        }

        protected override void Reinitialize()
        {
            base.Reinitialize();
            // With neither side present there is nothing to compare. Both items are cleared and
            // refreshed, and the method returns before any value is computed.
            if (LeftModel == null && RightModel == null)
            {
                _battlesCount.Clear();
                _winsPercentage.Clear();

                _battlesCount.Refresh();
                _winsPercentage.Refresh();
                return;
            }

            var leftBattles = LeftModel != null ? LeftModel.BattlesCount : (long?) null;
            var rightBattles = RightModel != null ? RightModel.BattlesCount : (long?) null;

            var leftWins = LeftModel != null ? LeftModel.WinsCount : (long?) null;
            var rightWins = RightModel != null ? RightModel.WinsCount : (long?) null;

            // A side without battles or without wins gets null, not 0. For example, 30 wins in 60
            // battles gives 0.5, while 0 wins in 60 battles gives null.
            var leftWinsPercentage = leftBattles.HasValue && leftBattles.Value > 0 && leftWins.HasValue && leftWins.Value > 0
                                         ? (double) leftWins.Value/leftBattles.Value
                                         : (double?) null;
            var rightWinsPercentage = rightBattles.HasValue && rightBattles.Value > 0 && rightWins.HasValue && rightWins.Value > 0
                                          ? (double) rightWins.Value/rightBattles.Value
                                          : (double?) null;

            _battlesCount.LeftValue = GetBattlesValue(leftBattles);
            _battlesCount.RightValue = GetBattlesValue(rightBattles);
            // For battle counts, a side is better only when both sides have a value and its value
            // is strictly larger. Equal counts, or a missing side, mark neither side.
            _battlesCount.IsLeftValueBetter = IsFirstOneGreater(leftBattles, rightBattles);
            _battlesCount.IsRightValueBetter = IsFirstOneGreater(rightBattles, leftBattles);

            _winsPercentage.LeftValue = GetPercentageValue(leftWinsPercentage);
            _winsPercentage.RightValue = GetPercentageValue(rightWinsPercentage);
            // Percentages follow a different rule: a side with a ratio beats a side without one.
            // So 0.5 against null marks the left side better, while two nulls or equal ratios mark
            // neither side.
            _winsPercentage.IsLeftValueBetter = IsFirstOneGreaterAsPercentage(leftWinsPercentage, rightWinsPercentage);
            _winsPercentage.IsRightValueBetter = IsFirstOneGreaterAsPercentage(rightWinsPercentage, leftWinsPercentage);
        }

        public override void Clear()
        {
            base.Clear();

            _battlesCount.Clear();
            _winsPercentage.Clear();
        }

        private static bool IsFirstOneGreaterAsPercentage(double? first, double? second)
        {
            return first.HasValue && (!second.HasValue || first > second);
        }

        private static bool IsFirstOneGreater(double? first, double? second)
        {
            return first.HasValue && second.HasValue && first > second;
        }

        private static string GetBattlesValue(long? value)
        {
            // An absent side gives a null string instead of a formatted default such as 0.
            if (!value.HasValue)
            {
                return null;
            }
            return value.Value.ToCultureAwareIntegerString();
        }

        private static string GetPercentageValue(double? value)
        {
            if (!value.HasValue)
            {
                return null;
            }
            return value.Value.ToCultureAwareIntegerPercentage();
        }

    }
}
