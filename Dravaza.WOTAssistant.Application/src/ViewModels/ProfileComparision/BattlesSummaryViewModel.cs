/*
 * Compares two players' battle summaries side by side, with one ComparisionItemViewModel for each
 * statistic. Whenever the base class receives a new left or right model it calls Reinitialize,
 * which writes both formatted values and two "is better" flags into each item. When both models
 * are null, it empties every item instead. DataUtility does the ranking and treats a missing model
 * or entry as never better, so one-sided data leaves both flags false. Reinitialize updates the
 * existing item instances in place rather than replacing them.
 */
using Dravaza.WOTAssistant.Application.ViewModels.Profile;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision
{
    public class BattlesSummaryViewModel : ComparisionViewModelBase<BattlesSummary>
    {
        #region Fields

        /// <summary>
        /// Created eagerly so that Clear and Reinitialize can dereference each item without null
        /// checks.
        /// </summary>
        private ComparisionItemViewModel _hitsPercentageValue = new ComparisionItemViewModel();
        private ComparisionItemViewModel _damageDealtValue = new ComparisionItemViewModel();
        private ComparisionItemViewModel _spottedValue = new ComparisionItemViewModel();
        private ComparisionItemViewModel _fragsValue = new ComparisionItemViewModel();
        private ComparisionItemViewModel _capturePointsValue = new ComparisionItemViewModel();
        private ComparisionItemViewModel _droppedCapturePointsValue = new ComparisionItemViewModel();

        #endregion

        #region Properties

        /// <summary>
        /// Процент попаданий
        /// </summary>
        public ComparisionItemViewModel HitsPercentageValue
        {
            get { return _hitsPercentageValue; }
            set
            {
                // A null assignment is replaced by a fresh empty item, which keeps the field
                // non-null for Clear and Reinitialize.
                _hitsPercentageValue = value ?? new ComparisionItemViewModel();
                NotifyOfPropertyChange(() => HitsPercentageValue);
            }
        }

        /// <summary>
        /// Нанесено урона
        /// </summary>
        public ComparisionItemViewModel DamageDealtValue
        {
            get { return _damageDealtValue; }
            set
            {
                _damageDealtValue = value ?? new ComparisionItemViewModel();
                NotifyOfPropertyChange(() => DamageDealtValue);
            }
        }

        /// <summary>
        /// Обнаружено
        /// </summary>
        public ComparisionItemViewModel SpottedValue
        {
            get { return _spottedValue; }
            set
            {
                _spottedValue = value ?? new ComparisionItemViewModel();
                NotifyOfPropertyChange(() => SpottedValue);
            }
        }

        /// <summary>
        /// Уничтожено
        /// </summary>
        public ComparisionItemViewModel FragsValue
        {
            get { return _fragsValue; }
            set
            {
                _fragsValue = value;
                NotifyOfPropertyChange(() => FragsValue);
            }
        }

        /// <summary>
        /// Захвачено очков
        /// </summary>
        public ComparisionItemViewModel CapturePointsValue
        {
            get { return _capturePointsValue; }
            set
            {
                _capturePointsValue = value ?? new ComparisionItemViewModel();
                NotifyOfPropertyChange(() => CapturePointsValue);
            }
        }

        /// <summary>
        /// Сброшено очков захвата
        /// </summary>
        public ComparisionItemViewModel DroppedCapturePointsValue
        {
            get { return _droppedCapturePointsValue; }
            set
            {
                _droppedCapturePointsValue = value ?? new ComparisionItemViewModel();
                NotifyOfPropertyChange(() => DroppedCapturePointsValue);
            }
        }

        #endregion

        #region Overrides

        public override void Clear()
        {
            // The item's own Clear resets its fields without raising notifications, so Refresh
            // follows each call to make bound views re-read the emptied values.
            _fragsValue.Clear();
            _fragsValue.Refresh();

            _spottedValue.Clear();
            _spottedValue.Refresh();

            _hitsPercentageValue.Clear();
            _hitsPercentageValue.Refresh();

            _damageDealtValue.Clear();
            _damageDealtValue.Refresh();

            _capturePointsValue.Clear();
            _capturePointsValue.Refresh();

            _droppedCapturePointsValue.Clear();
            _droppedCapturePointsValue.Refresh();

            // base.Clear runs last, after every item has been emptied.
            base.Clear();
        }

        protected override void Reinitialize()
        {
            base.Reinitialize();

            // With neither side loaded there is nothing to compare, so every item is emptied and
            // the per-statistic code below is skipped. If only one side is null, the code below
            // still runs and the null side is passed to the helpers, which handle it.
            if (LeftModel == null && RightModel == null)
            {
                Clear();
                return;
            }

            // The same pattern repeats for each statistic: format both sides, then ask the
            // comparer twice with the arguments swapped. For example, left Frags 120 and right 95
            // give IsLeftValueBetter true and IsRightValueBetter false; equal values give false
            // for both, which the item reports as AreValuesEqual.
            _fragsValue.LeftValue = ToFragsValue(LeftModel);
            _fragsValue.RightValue = ToFragsValue(RightModel);
            _fragsValue.IsLeftValueBetter = IsFragsValueGreater(LeftModel, RightModel);
            _fragsValue.IsRightValueBetter = IsFragsValueGreater(RightModel, LeftModel);

            _spottedValue.LeftValue = ToSpottedValue(LeftModel);
            _spottedValue.RightValue = ToSpottedValue(RightModel);
            _spottedValue.IsLeftValueBetter = IsSpottedValueGreater(LeftModel, RightModel);
            _spottedValue.IsRightValueBetter = IsSpottedValueGreater(RightModel, LeftModel);

            // Unlike the other statistics, Hits is ranked by its percentage rather than its count
            // and is displayed as an integer percentage.
            _hitsPercentageValue.LeftValue = ToHitsPercentageValue(LeftModel);
            _hitsPercentageValue.RightValue = ToHitsPercentageValue(RightModel);
            _hitsPercentageValue.IsLeftValueBetter = IsHitsPercentageValueGreater(LeftModel, RightModel);
            _hitsPercentageValue.IsRightValueBetter = IsHitsPercentageValueGreater(RightModel, LeftModel);

            _damageDealtValue.LeftValue = ToDamageDealtValue(LeftModel);
            _damageDealtValue.RightValue = ToDamageDealtValue(RightModel);
            _damageDealtValue.IsLeftValueBetter = IsDamageDealtValueGreater(LeftModel, RightModel);
            _damageDealtValue.IsRightValueBetter = IsDamageDealtValueGreater(RightModel, LeftModel);

            _capturePointsValue.LeftValue = ToCapturePointsValue(LeftModel);
            _capturePointsValue.RightValue = ToCapturePointsValue(RightModel);
            _capturePointsValue.IsLeftValueBetter = IsCapturePointsValueGreater(LeftModel, RightModel);
            _capturePointsValue.IsRightValueBetter = IsCapturePointsValueGreater(RightModel, LeftModel);

            _droppedCapturePointsValue.LeftValue = ToDroppedCapturePointsValue(LeftModel);
            _droppedCapturePointsValue.RightValue = ToDroppedCapturePointsValue(RightModel);
            _droppedCapturePointsValue.IsLeftValueBetter = IsDroppedCapturePointsValueGreater(LeftModel, RightModel);
            _droppedCapturePointsValue.IsRightValueBetter = IsDroppedCapturePointsValueGreater(RightModel, LeftModel);
        }

        #endregion

        #region Summary Value Calculation

        /// <summary>
        /// The null checks here only choose which entry to pass; a missing model becomes a null
        /// entry, which DataUtility ranks as never better.
        /// </summary>
        private static bool IsHitsPercentageValueGreater(BattlesSummary first, BattlesSummary second)
        {
            return DataUtility.IsFirstAsPercentageGreater(first == null ? null : first.Hits, second == null ? null : second.Hits);
        }

        private static bool IsSpottedValueGreater(BattlesSummary first, BattlesSummary second)
        {
            return DataUtility.IsFirstAsNumberGreater(first == null ? null : first.Spotted, second == null ? null : second.Spotted);
        }

        private static bool IsDamageDealtValueGreater(BattlesSummary first, BattlesSummary second)
        {
            return DataUtility.IsFirstAsNumberGreater(first == null ? null : first.DamageDealt, second == null ? null : second.DamageDealt);
        }

        private static bool IsCapturePointsValueGreater(BattlesSummary first, BattlesSummary second)
        {
            return DataUtility.IsFirstAsNumberGreater(first == null ? null : first.CapturePoints, second == null ? null : second.CapturePoints);
        }

        private static bool IsDroppedCapturePointsValueGreater(BattlesSummary first, BattlesSummary second)
        {
            return DataUtility.IsFirstAsNumberGreater(first == null ? null : first.DroppedCapturePoints, second == null ? null : second.DroppedCapturePoints);
        }

        private static bool IsFragsValueGreater(BattlesSummary first, BattlesSummary second)
        {
            return DataUtility.IsFirstAsNumberGreater(first == null ? null : first.Frags, second == null ? null : second.Frags);
        }

        /// <summary>
        /// Each To...Value helper passes a null entry to the formatting extension when the model is
        /// missing, so that extension decides what the null case shows.
        /// </summary>
        private static string ToSpottedValue(BattlesSummary model)
        {
            return (model == null ? null : model.Spotted).ToCultureAwareNumberString();
        }

        private static string ToCapturePointsValue(BattlesSummary model)
        {
            return (model == null ? null : model.CapturePoints).ToCultureAwareNumberString();
        }

        private static string ToDroppedCapturePointsValue(BattlesSummary model)
        {
            return (model == null ? null : model.DroppedCapturePoints).ToCultureAwareNumberString();
        }

        private static string ToDamageDealtValue(BattlesSummary model)
        {
            return (model == null ? null : model.DamageDealt).ToCultureAwareNumberString();
        }

        private static string ToFragsValue(BattlesSummary model)
        {
            return (model == null ? null : model.Frags).ToCultureAwareNumberString();
        }

        private static string ToHitsPercentageValue(BattlesSummary model)
        {
            return (model == null ? null : model.Hits).ToCultureAwareIntegerPercentage();
        }

        #endregion
    }

    /// <summary>
    /// Ranking rules for comparison items. Each method answers only whether first beats second, and
    /// callers ask twice with the arguments swapped to fill both flags.
    /// </summary>
    internal static class DataUtility
    {
        internal static bool IsFirstAsPercentageGreater(SummaryEntry first, SummaryEntry second)
        {
            // A missing entry on either side means no winner, so a summary present on one side
            // only gets false for both flags.
            if (first == null || second == null)
            {
                return false;
            }

            // Only PercentValue is examined here; IntegerValue and RealValue are ignored.
            if (first.PercentValue.HasValue)
            {
                if (second.PercentValue.HasValue)
                {
                    return first.PercentValue.Value > second.PercentValue.Value;
                }

                // first has a percentage and second does not, so first wins: 48 against a missing
                // value gives true, while the swapped call reaches the final false.
                return true;
            }

            return false;
        }

        internal static bool IsFirstAsNumberGreater(SummaryEntry first, SummaryEntry second)
        {
            if (first == null || second == null)
            {
                return false;
            }

            // IntegerValue takes precedence, and when first has one, RealValue is never consulted.
            // For example, 5 against 3 gives true, 3 against 5 gives false, and 5 against 5 gives
            // false on both calls.
            if (first.IntegerValue.HasValue)
            {
                if (second.IntegerValue.HasValue)
                {
                    return first.IntegerValue.Value > second.IntegerValue.Value;
                }

                // second has no integer, so first wins whatever second's RealValue holds.
                return true;
            }

            // This is reached only when first has no IntegerValue; the real values are then
            // compared, so 2.5 against 1.0 gives true.
            if (first.RealValue.HasValue)
            {
                if (second.RealValue.HasValue)
                {
                    return first.RealValue.Value > second.RealValue.Value;
                }

                return true;
            }

            // When first has neither an integer nor a real value, it never wins.
            return false;
        }
    }
}
