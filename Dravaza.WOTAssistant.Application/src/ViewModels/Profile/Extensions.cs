/*
 * Turns a current value and an earlier value kept for comparison into what a
 * StatisticsItemViewModel shows: a signed change string and a Better, Worse or Equal mark. Each
 * public Update method first works out a delta. For most values that is the current value minus
 * the earlier one; for places it is the earlier place minus the current one. GetValidType then
 * picks the mark from that delta using an epsilon, and a matching Get...String method returns null
 * for a change too small to show. A null earlier object clears the item and a null current throws.
 * A null view model is ignored, but the Rating overloads check current first, so a null current
 * still throws there.
 */
using System;
using System.Windows;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    internal static class Extensions
    {
        /// <summary>
        /// Threshold for percentage deltas, which the win-rate overload computes as fractions (0.52
        /// for 520 wins in 1000 battles). A change at or below 0.00001 counts as Equal.
        /// </summary>
        private const double PercentageEpsilon = 0.00001;
        /// <summary>
        /// Threshold for plain numeric deltas and for the simple-percentage string. For
        /// whole-number deltas only zero falls under it, so any nonzero count difference is marked
        /// and shown.
        /// </summary>
        private const double Epsilon = 0.001;

        /// <summary>
        /// Returns null when the entry or its PercentValue is missing; otherwise it formats the
        /// value with the given culture, passing a null culture on as is.
        /// </summary>
        public static string ToCultureAwarePercentage(this SummaryEntry entry, System.Globalization.CultureInfo culture = null)
        {
            return entry == null ? null : (entry.PercentValue == null ? null : entry.PercentValue.Value.ToCultureAwarePercentage(culture));
        }

        /// <summary>
        /// Compares two plain counts with no reversed option: 105 against 100 gives delta 5, marked
        /// Better with a signed string for 5, while equal counts give Equal and a null string.
        /// </summary>
        public static void UpdateNumberStatistics(this StatisticsItemViewModel vm, long current, long statistics)
        {
            if (vm == null)
            {
                return;
            }

            var delta = current - statistics;
            vm.StatisticsValueType = GetValueType(delta);
            vm.StatisticsValue = GetSignedValueString(delta);
        }

        /// <summary>
        /// Compares win rates rather than raw counts. 520 wins in 1000 battles (0.52) against 255
        /// wins in 500 battles (0.51) gives 0.01, which is marked Better with the percentage
        /// formatter's string.
        /// </summary>
        public static void UpdatePercentageStatistics(this StatisticsItemViewModel vm, IBattleWinsStatistics current, IBattleWinsStatistics statistics)
        {
            if (vm == null)
            {
                return;
            }

            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            if (statistics == null)
            {
                vm.ClearStatistics();
                return;
            }

            var currentBattlesCount = current.BattlesCount;
            var currentWinsCount = current.WinsCount;
            // A side with no battles or no wins counts as rate 0, which also keeps the division
            // away from zero battles.
            var currentWinRate = (currentBattlesCount > 0 && currentWinsCount > 0) ? (Double)currentWinsCount/currentBattlesCount : 0;

            var statisticsBattlesCount = statistics.BattlesCount;
            var statisticsWinsCount = statistics.WinsCount;
            var statisticsWinRate = (statisticsBattlesCount > 0 && statisticsWinsCount > 0) ? (Double)statisticsWinsCount/statisticsBattlesCount : 0;

            var deltaRate = currentWinRate - statisticsWinRate;

            vm.StatisticsValueType = GetPercentageValueType(deltaRate);
            vm.StatisticsValue = GetPercentageSignedValueString(deltaRate);
        }

        /// <summary>
        /// Uses the real-valued delta when both entries carry RealValue and falls back to
        /// IntegerValue otherwise. With reversed set, a positive delta is marked Worse.
        /// </summary>
        public static void UpdateNumberStatistics(this StatisticsItemViewModel vm, SummaryEntry current, SummaryEntry statistics, bool reversed = false)
        {
            if (vm == null)
            {
                return;
            }

            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            if (statistics == null)
            {
                vm.ClearStatistics();
                return;
            }

            double? realDelta;
            if (TryGetDelta(current.RealValue, statistics.RealValue, out realDelta) && realDelta.HasValue)
            {
                var delta = realDelta.Value;
                vm.StatisticsValueType = GetValueType(delta, reversed);
                vm.StatisticsValue = GetSignedValueString(delta);
                return;
            }

            long? countDelta;
            if (TryGetDelta(current.IntegerValue, statistics.IntegerValue, out countDelta) && countDelta.HasValue)
            {
                var delta = countDelta.Value;
                vm.StatisticsValueType = GetValueType(delta, reversed);
                vm.StatisticsValue = GetSignedValueString(delta);
                return;
            }

            // No value kind is present on both entries, for example one has only RealValue and the
            // other only IntegerValue, so no delta can be shown.
            vm.ClearStatistics();
        }

        /// <summary>
        /// Follows the same steps as UpdatePercentageStatistics and differs only in the string.
        /// Here the string hides deltas under Epsilon while the mark still uses PercentageEpsilon,
        /// so a delta of 0.0005 is marked Better with a null string.
        /// </summary>
        public static void UpdateSimplePercentageStatistics(this StatisticsItemViewModel vm, SummaryEntry current, SummaryEntry statistics, bool reversed = false)
        {
            if (vm == null)
            {
                return;
            }

            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            double? delta;
            // Clears the item when either entry lacks PercentValue. Statistics is tested for null
            // first, so its PercentValue is never read on a null entry.
            if (statistics == null || !TryGetDelta(current.PercentValue, statistics.PercentValue, out delta))
            {
                vm.ClearStatistics();
                return;
            }

            if (!delta.HasValue)
            {
                vm.ClearStatistics();
                return;
            }

            var deltaValue = delta.Value;
            vm.StatisticsValueType = GetPercentageValueType(deltaValue, reversed);
            vm.StatisticsValue = GetSimplePercentageSignedValueString(deltaValue);
        }

        /// <summary>
        /// Uses PercentageEpsilon for both the mark and the string, so the two agree on which
        /// deltas count as a change.
        /// </summary>
        public static void UpdatePercentageStatistics(this StatisticsItemViewModel vm, SummaryEntry current, SummaryEntry statistics, bool reversed = false)
        {
            if (vm == null)
            {
                return;
            }

            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            double? delta;
            if (statistics == null || !TryGetDelta(current.PercentValue, statistics.PercentValue, out delta))
            {
                vm.ClearStatistics();
                return;
            }

            if (!delta.HasValue)
            {
                vm.ClearStatistics();
                return;
            }

            var deltaValue = delta.Value;
            vm.StatisticsValueType = GetPercentageValueType(deltaValue, reversed);
            vm.StatisticsValue = GetPercentageSignedValueString(deltaValue);
        }

        /// <summary>
        /// UpdateStatistics handles the null cases and returns true when nothing is left to do;
        /// past it, both ratings are non-null.
        /// </summary>
        public static void UpdateValueStatistics(this StatisticsItemViewModel vm, Rating current, Rating statistics)
        {
            if (vm.UpdateStatistics(current, statistics))
            {
                return;
            }

            // A percentage rating's value is in percent units, e.g. 52.3 against 51.8 gives 0.5,
            // which is divided by 100 for the string formatter and for the type, so both take the
            // same threshold.
            var delta = current.Value - statistics.Value;
            if (current.IsPercentage)
            {
                vm.StatisticsValueType = GetValueType(delta/100d);
                vm.StatisticsValue = GetSimplePercentageSignedValueString(delta/100d);
            }
            else
            {
                vm.StatisticsValueType = GetValueType(delta);
                vm.StatisticsValue = GetSignedValueString(delta);
            }
        }

        /// <summary>
        /// Lower places rank higher, so the delta is the earlier place minus the current place:
        /// moving from 120 to 100 gives 20, which is marked Better.
        /// </summary>
        public static void UpdatePlaceStatistics(this StatisticsItemViewModel vm, Rating current, Rating statistics)
        {
            if (vm.UpdateStatistics(current, statistics))
            {
                return;
            }

            // Only the Place values can still be null here; a missing place on either side leaves
            // Equal with no string.
            var isEmptyStats = current == null || statistics == null || current.Place == null || statistics.Place == null;

            var statsValueType = StatisticsItemViewModelStatisticsValueType.Equal;
            string statsValue = null;
            if (!isEmptyStats)
            {
                var delta = statistics.Place.Value - current.Place.Value;
                statsValueType = GetValueType(delta);
                statsValue = GetSignedValueString(delta);
            }
            vm.StatisticsValueType = statsValueType;
            vm.StatisticsValue = statsValue;
        }

        /// <summary>
        /// Shared guard for the Rating overloads. Unlike the SummaryEntry overloads, it tests
        /// current before the view model, so a null current throws even when vm is null.
        /// </summary>
        private static bool UpdateStatistics(this StatisticsItemViewModel vm, Rating current, Rating statistics)
        {
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            if (vm == null)
            {
                return true;
            }

            if (statistics == null)
            {
                vm.ClearStatistics();
                return true;
            }

            return false;
        }

        private static string GetSignedValueString(long val)
        {
            return Math.Abs(val) < Epsilon ? null : val.ToCultureAwareSignedIntegerString();
        }

        private static string GetSignedValueString(double val)
        {
            return Math.Abs(val) < Epsilon ? null : val.ToCultureAwareSignedRealString();
        }

        private static string GetSimplePercentageSignedValueString(double val)
        {
            return Math.Abs(val) < Epsilon ? null : val.ToCultureAwareSignedSimplePercentageString();
        }

        private static string GetPercentageSignedValueString(double val)
        {
            return Math.Abs(val) < PercentageEpsilon ? null : val.ToCultureAwareSignedPercentageString();
        }

        private static StatisticsItemViewModelStatisticsValueType GetPercentageValueType(double val, bool reversed = false)
        {
            return GetValidType(val, PercentageEpsilon, reversed);
        }

        private static StatisticsItemViewModelStatisticsValueType GetValueType(double val, bool reversed = false)
        {
            return GetValidType(val, Epsilon, reversed);
        }

        /// <summary>
        /// The comparisons are strict, so a delta exactly equal to epsilon is Equal. Reversed swaps
        /// Better and Worse but leaves Equal alone.
        /// </summary>
        private static StatisticsItemViewModelStatisticsValueType GetValidType(double val, double epsilon, bool reversed = false)
        {
            if (val > epsilon)
            {
                return reversed
                            ? StatisticsItemViewModelStatisticsValueType.Worse
                            : StatisticsItemViewModelStatisticsValueType.Better;
            }

            if (val < -epsilon)
            {
                return reversed
                            ? StatisticsItemViewModelStatisticsValueType.Better
                            : StatisticsItemViewModelStatisticsValueType.Worse;
            }

            return StatisticsItemViewModelStatisticsValueType.Equal;
        }

        /// <summary>
        /// Leaves delta null and returns false when either side is missing, so callers can fall
        /// back to another value or clear the item.
        /// </summary>
        private static bool TryGetDelta(long? first, long? second, out long? delta)
        {
            if (first == null || second == null)
            {
                delta = null;
                return false;
            }

            delta = first.Value - second.Value;
            return true;
        }

        private static bool TryGetDelta(double? first, double? second, out double? delta)
        {
            if (first == null || second == null)
            {
                delta = null;
                return false;
            }

            delta = first.Value - second.Value;
            return true;
        }   
    }
}
