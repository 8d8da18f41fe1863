/*
 * Presents three experience figures (total, per-battle average and maximum) as
 * StatisticsItemViewModel rows, each built with the same hasStatistics flag. ReinitializeCurrent
 * writes formatted current values into each row. ReinitializeStatistics passes the current and
 * statistics entries to each row. Clear and ClearStatistics forward to all three rows.
 */
using System.Linq.Expressions;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    public class ExperienceSummaryViewModel : StatisticsViewModelBase<ExperienceSummary, ExperienceSummary>
    {
        private StatisticsItemViewModel _xpValue;
        private StatisticsItemViewModel _battleAverageXpValue;

        private StatisticsItemViewModel _maxXpValue;
        /// <summary>
        /// Kept so the setters can create replacement rows with the same flag the constructor used.
        /// </summary>
        private readonly bool _hasStatistics;

        public ExperienceSummaryViewModel(bool hasStatistics)
        {
            _hasStatistics = hasStatistics;
            _xpValue = new StatisticsItemViewModel(hasStatistics);
            _battleAverageXpValue = new StatisticsItemViewModel(hasStatistics);
            _maxXpValue = new StatisticsItemViewModel(hasStatistics);
        }

        public StatisticsItemViewModel XpValue
        {
            get { return _xpValue; }
            set
            {
                // A null assignment is replaced by a fresh row, so the getters never return null
                // and the Reinitialize and Clear methods can call into the rows without null
                // checks.
                _xpValue = value ?? new StatisticsItemViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => XpValue);
            }
        }

        public StatisticsItemViewModel BattleAverageXpValue
        {
            get { return _battleAverageXpValue; }
            set
            {
                _battleAverageXpValue = value ?? new StatisticsItemViewModel(_hasStatistics); 
                NotifyOfPropertyChange(() => BattleAverageXpValue);
            }
        }

        public StatisticsItemViewModel MaxXpValue
        {
            get { return _maxXpValue; }
            set
            {
                _maxXpValue = value ?? new StatisticsItemViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => MaxXpValue);
            }
        }

        protected override void ReinitializeCurrent()
        {
            var summary = Current;
            // Each entry goes through ToCultureAwareNumberString, which returns null for a null
            // entry instead of throwing.
            XpValue.CurrentValue = summary.Xp.ToCultureAwareNumberString();
            BattleAverageXpValue.CurrentValue = summary.BattleAverageXp.ToCultureAwareNumberString();
            MaxXpValue.CurrentValue = summary.MaxXp.ToCultureAwareNumberString();
        }

        protected override void ReinitializeStatistics()
        {
            var summary = Current;
            var statisticsSummary = Statistics;
            // Pairs each current entry with the matching statistics entry, for example Xp with Xp;
            // the row decides how to use the pair.
            XpValue.UpdateNumberStatistics(summary.Xp, statisticsSummary.Xp);
            BattleAverageXpValue.UpdateNumberStatistics(summary.BattleAverageXp, statisticsSummary.BattleAverageXp);
            MaxXpValue.UpdateNumberStatistics(summary.MaxXp, statisticsSummary.MaxXp);
        }

        public override void Clear()
        {
            XpValue.Clear();
            BattleAverageXpValue.Clear();
            MaxXpValue.Clear();
        }

        public override void ClearStatistics()
        {
            XpValue.ClearStatistics();
            BattleAverageXpValue.ClearStatistics();
            MaxXpValue.ClearStatistics();
        }
    }
}
