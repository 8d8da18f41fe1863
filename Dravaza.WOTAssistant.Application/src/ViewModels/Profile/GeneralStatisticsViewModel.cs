/*
 * Shows one set of general profile statistics as three child summaries (general, battles and
 * experience) and forwards each call it receives to all three. ReinitializeCurrent and
 * ReinitializeStatistics take the base's Current and Statistics objects and pass each child the
 * member of the same name. ClearStatistics and Clear only pass the call on to the children. The
 * hasStatistics flag given to the constructor is kept so that any replacement child gets the same
 * setting.
 */
using Dravaza.WOTAssistant.Domain;
namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    public class GeneralStatisticsViewModel : StatisticsViewModelBase<IGeneralStatistics, IGeneralStatistics>
    {
        private GeneralSummaryViewModel _generalSummary;
        private BattlesSummaryViewModel _battlesSummary;
        private ExperienceSummaryViewModel _experienceSummary;
        /// <summary>
        /// Kept after construction because the property setters build new children with it when
        /// they are given null.
        /// </summary>
        private readonly bool _hasStatistics;
        public GeneralStatisticsViewModel(bool hasStatistics)
        {
            _hasStatistics = hasStatistics;
            _generalSummary = new GeneralSummaryViewModel(hasStatistics);
            _battlesSummary = new BattlesSummaryViewModel(hasStatistics);
            _experienceSummary = new ExperienceSummaryViewModel(hasStatistics);
        }

        public GeneralSummaryViewModel GeneralSummary
        {
            get { return _generalSummary; }
            // A null value is replaced by a new empty summary, so the getter never returns null
            // and the Reinitialize and Clear methods can use the children without null checks.
            protected set
            {
                _generalSummary = value ?? new GeneralSummaryViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => GeneralSummary);
            }
        }
        public BattlesSummaryViewModel BattlesSummary
        {
            get { return _battlesSummary; }
            protected set
            {
                _battlesSummary = value ?? new BattlesSummaryViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => BattlesSummary);
            }
        }

        public ExperienceSummaryViewModel ExperienceSummary
        {
            get { return _experienceSummary; }
            protected set
            {
                _experienceSummary = value ?? new ExperienceSummaryViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => ExperienceSummary);
            }
        }

        protected override void ReinitializeCurrent()
        {
            // Current is read once into a local, so all three children get members of the same
            // object.
            var currentStatistics = Current;

            GeneralSummary.UpdateCurrent(currentStatistics.GeneralSummary);
            BattlesSummary.UpdateCurrent(currentStatistics.BattlesSummary);
            ExperienceSummary.UpdateCurrent(currentStatistics.ExperienceSummary);
        }

        protected override void ReinitializeStatistics()
        {
            var statistics = Statistics;

            // Uses the same pairing of children and members as ReinitializeCurrent, so each
            // summary gets current and statistics data for the same section.
            GeneralSummary.UpdateStatistics(statistics.GeneralSummary);
            BattlesSummary.UpdateStatistics(statistics.BattlesSummary);
            ExperienceSummary.UpdateStatistics(statistics.ExperienceSummary);
        }

        public override void ClearStatistics()
        {
            GeneralSummary.ClearStatistics();
            BattlesSummary.ClearStatistics();
            ExperienceSummary.ClearStatistics();
        }

        public override void Clear()
        {
            GeneralSummary.Clear();
            BattlesSummary.Clear();
            ExperienceSummary.Clear();
        }
    }
}
