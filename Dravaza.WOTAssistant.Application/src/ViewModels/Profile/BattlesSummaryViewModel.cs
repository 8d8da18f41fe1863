/*
 * Shows a player's battle totals as six display items, filled from the base class's Current and
 * Statistics values, both of type BattlesSummary. ReinitializeCurrent writes each item's formatted
 * current text. ReinitializeStatistics passes each item its current value together with the
 * matching summary value. The constructor creates every item in the same statistics mode, and each
 * setter swaps a null for a new item in that mode, so none of the six properties ever returns
 * null. Clear and ClearStatistics reach all six items through the properties, never through the
 * fields.
 */
#region

using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;

#endregion

namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    /// <summary>
    /// Shows six battle totals for a player. Each has a current value and, when statistics exist, a
    /// comparison against the summary.
    /// </summary>
    public class BattlesSummaryViewModel : StatisticsViewModelBase<BattlesSummary, BattlesSummary>
    {
        #region Private Fields

        private StatisticsItemViewModel _spottedValue;

        private StatisticsItemViewModel _damageDealtValue;

        private StatisticsItemViewModel _capturePointsValue;

        private StatisticsItemViewModel _droppedCapturePointsValue;

        private StatisticsItemViewModel _fragsValue;

        private StatisticsItemViewModel _hitsValue;

        #endregion

        /// <summary>
        /// Kept so a replacement item can be created in the same statistics mode as the originals.
        /// </summary>
        private readonly bool _hasStatistics;

        /// <summary>
        /// The flag is passed to all six items and kept in a readonly field, so every item made for
        /// this instance shares one statistics mode.
        /// </summary>
        public BattlesSummaryViewModel(bool hasStatistics)
        {
            _hasStatistics = hasStatistics;
            _spottedValue = new StatisticsItemViewModel(hasStatistics);
            _damageDealtValue = new StatisticsItemViewModel(hasStatistics);
            _capturePointsValue = new StatisticsItemViewModel(hasStatistics);
            _droppedCapturePointsValue = new StatisticsItemViewModel(hasStatistics);
            _fragsValue = new StatisticsItemViewModel(hasStatistics);
            _hitsValue = new StatisticsItemViewModel(hasStatistics);
        }

        #region Public Properties

        public StatisticsItemViewModel SpottedValue
        {
            get
            {
                return this._spottedValue;
            }
            set
            {
                // A null value is replaced by an empty item, so the Reinitialize and Clear methods
                // can always dereference the property.
                _spottedValue = value ?? new StatisticsItemViewModel(_hasStatistics);
                // The change notification comes after the field is set, so a bound view that reads
                // the property sees the new item, or the empty item that replaced a null.
                NotifyOfPropertyChange(() => SpottedValue);
            }
        }

        public StatisticsItemViewModel DamageDealtValue
        {
            get
            {
                return this._damageDealtValue;
            }
            set
            {
                // Same rule as SpottedValue: a null becomes a new item in the stored mode.
                _damageDealtValue = value ?? new StatisticsItemViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => DamageDealtValue);
            }
        }

        public StatisticsItemViewModel CapturePointsValue
        {
            get
            {
                return this._capturePointsValue;
            }
            set
            {
                _capturePointsValue = value ?? new StatisticsItemViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => CapturePointsValue);
            }
        }

        public StatisticsItemViewModel DroppedCapturePointsValue
        {
            get
            {
                return this._droppedCapturePointsValue;
            }
            set
            {
                _droppedCapturePointsValue = value ?? new StatisticsItemViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => DroppedCapturePointsValue);
            }
        }

        public StatisticsItemViewModel FragsValue
        {
            get
            {
                return this._fragsValue;
            }
            set
            {
                _fragsValue = value ?? new StatisticsItemViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => FragsValue);
            }
        }

        public StatisticsItemViewModel HitsValue
        {
            get
            {
                return this._hitsValue;
            }
            set
            {
                // HitsValue keeps the null rule too, even though its text and comparison are
                // formatted as percentages.
                this._hitsValue = value ?? new StatisticsItemViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => HitsValue);
            }
        }
        #endregion

        protected override void ReinitializeCurrent()
        {
            // Current is read once into a local. All six lines then format fields of the same
            // summary object.
            var current = Current;

            // No item depends on another, so these assignments could run in any order.
            FragsValue.CurrentValue = current.Frags.ToCultureAwareNumberString();
            SpottedValue.CurrentValue = current.Spotted.ToCultureAwareNumberString();
            // Hits is shown as a whole percentage. The other five values are shown as
            // culture-formatted numbers.
            HitsValue.CurrentValue = current.Hits.ToCultureAwareIntegerPercentage();
            DamageDealtValue.CurrentValue = current.DamageDealt.ToCultureAwareNumberString();
            CapturePointsValue.CurrentValue = current.CapturePoints.ToCultureAwareNumberString();
            DroppedCapturePointsValue.CurrentValue = current.DroppedCapturePoints.ToCultureAwareNumberString();
        }

        protected override void ReinitializeStatistics()
        {
            // This works on the raw numeric fields, not on the strings that ReinitializeCurrent
            // produced, so the comparison never parses formatted text.
            var current = Current;
            // Each call pairs a field with the same field of the summary. For example,
            // current.Frags is compared with summary.Frags, never with another total.
            var summary = this.Statistics;
            // Each item gets both numbers and works out its own comparison, so this class stores
            // no result of its own.
            FragsValue.UpdateNumberStatistics(current.Frags, summary.Frags);
            SpottedValue.UpdateNumberStatistics(current.Spotted, summary.Spotted);
            // Hits is compared as a simple percentage. The other five values use number
            // statistics.
            HitsValue.UpdateSimplePercentageStatistics(current.Hits, summary.Hits);
            DamageDealtValue.UpdateNumberStatistics(current.DamageDealt, summary.DamageDealt);
            CapturePointsValue.UpdateNumberStatistics(current.CapturePoints, summary.CapturePoints);
            DroppedCapturePointsValue.UpdateNumberStatistics(current.DroppedCapturePoints, summary.DroppedCapturePoints);
        }

        public override void Clear()
        {
            // Clears all six items. ClearStatistics only resets the comparison part.
            FragsValue.Clear();
            // The items are cleared one after another. None of them reads another item's state, so
            // the order does not matter.
            SpottedValue.Clear();
            HitsValue.Clear();
            DamageDealtValue.Clear();
            CapturePointsValue.Clear();
            DroppedCapturePointsValue.Clear();
        }

        /// <summary>
        /// Touches the same six items as Clear. The current text written by ReinitializeCurrent is
        /// left for the items themselves to handle.
        /// </summary>
        public override void ClearStatistics()
        {
            FragsValue.ClearStatistics();
            SpottedValue.ClearStatistics();
            HitsValue.ClearStatistics();
            DamageDealtValue.ClearStatistics();
            CapturePointsValue.ClearStatistics();
            DroppedCapturePointsValue.ClearStatistics();
        }
    }
}
