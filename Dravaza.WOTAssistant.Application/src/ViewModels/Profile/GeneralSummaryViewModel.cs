/*
 * Holds seven statistic display items for a player's general summary: battles, plus wins, losses
 * and survived battles each as a count and as a percentage. ReinitializeCurrent writes formatted
 * current values into the items. ReinitializeStatistics hands each item the matching field from
 * both the current and the statistics GeneralSummary so the item can work out its own comparison.
 * The two losses items are built inversed and get a true flag on update. The property setters
 * replace null with a fresh item, so the items are never null once constructed.
 */
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    /// <summary>
    /// Both type arguments are GeneralSummary, so Current and Statistics share one shape and each
    /// field of one pairs with the same field of the other.
    /// </summary>
    public class GeneralSummaryViewModel : StatisticsViewModelBase<GeneralSummary, GeneralSummary>
    {
        /// <summary>
        /// hasStatistics is kept in a readonly field so items created later by the setters get the
        /// same flag as the ones built here.
        /// </summary>
        public GeneralSummaryViewModel(bool hasStatistics)
        {
            _hasStatistics = hasStatistics;
            _battlesValue = new StatisticsItemViewModel(hasStatistics);
            _winsValue = new StatisticsItemViewModel(hasStatistics);
            _winsPercentage = new StatisticsItemViewModel(hasStatistics);
            // The two losses items are flagged IsStatisticsInversed here, in the setters'
            // fallbacks and through the true argument in ReinitializeStatistics; the other five
            // items are not.
            _lossesValue = new StatisticsItemViewModel(hasStatistics)
                               {
                                   IsStatisticsInversed = true
                               };
            _lossesPercentage = new StatisticsItemViewModel(hasStatistics)
                                    {
                                        IsStatisticsInversed = true
                                    };
            _survivedInBattlesValue = new StatisticsItemViewModel(hasStatistics);
            _survivedInBattlesPercentage = new StatisticsItemViewModel(hasStatistics);
        }

        #region Private and protected members

        private StatisticsItemViewModel _battlesValue;

        private StatisticsItemViewModel _winsValue;

        private StatisticsItemViewModel _winsPercentage;

        private StatisticsItemViewModel _lossesValue;

        private StatisticsItemViewModel _lossesPercentage;

        private StatisticsItemViewModel _survivedInBattlesValue;

        private StatisticsItemViewModel _survivedInBattlesPercentage;

        private readonly bool _hasStatistics;

        #endregion Private and protected members

        public StatisticsItemViewModel BattlesValue
        {
            get
            {
                return _battlesValue;
            }
            set
            {
                // Assigning null does not leave the property empty: a new item is created, so
                // ClearStatistics, Clear and both Reinitialize methods can dereference every
                // property without null checks. For example, BattlesValue = null installs a fresh
                // item and still raises the BattlesValue change notification.
                _battlesValue = value ?? new StatisticsItemViewModel(_hasStatistics);

                NotifyOfPropertyChange(() => BattlesValue);
            }
        }

        public StatisticsItemViewModel WinsValue
        {
            get
            {
                return _winsValue;
            }

            set
            {
                _winsValue = value ?? new StatisticsItemViewModel(_hasStatistics);

                NotifyOfPropertyChange(() => WinsValue);
            }
        }

        public StatisticsItemViewModel WinsPercentage
        {
            get
            {
                return _winsPercentage;
            }

            set
            {
                _winsPercentage = value ?? new StatisticsItemViewModel(_hasStatistics);

                NotifyOfPropertyChange(() => WinsPercentage);
            }
        }

        public StatisticsItemViewModel LossesValue
        {
            get
            {
                return _lossesValue;
            }

            set
            {
                // The fallback repeats the constructor's IsStatisticsInversed setting, so setting
                // LossesValue to null keeps the losses item inversed.
                _lossesValue = value ?? new StatisticsItemViewModel(_hasStatistics)
                                            {
                                                IsStatisticsInversed = true
                                            };

                NotifyOfPropertyChange(() => LossesValue);
            }
        }

        public StatisticsItemViewModel LossesPercentage
        {
            get
            {
                return _lossesPercentage;
            }

            set
            {
                _lossesPercentage = value ?? new StatisticsItemViewModel(_hasStatistics)
                                               {
                                                   IsStatisticsInversed = true
                                               };

                NotifyOfPropertyChange(() => LossesPercentage);
            }
        }

        public StatisticsItemViewModel SurvivedInBattlesValue
        {
            get
            {
                return _survivedInBattlesValue;
            }

            set
            {
                _survivedInBattlesValue = value ?? new StatisticsItemViewModel(_hasStatistics);

                NotifyOfPropertyChange(() => SurvivedInBattlesValue);
            }
        }

        public StatisticsItemViewModel SurvivedInBattlesPercentage
        {
            get
            {
                return _survivedInBattlesPercentage;
            }

            set
            {
                _survivedInBattlesPercentage = value ?? new StatisticsItemViewModel(_hasStatistics);

                NotifyOfPropertyChange(() => SurvivedInBattlesPercentage);
            }
        }

        #region Overrides

        public override void ClearStatistics()
        {
            // Forwards to each of the seven items, relying on the setters' null fallback to keep
            // every property non-null.
            BattlesValue.ClearStatistics();
            WinsValue.ClearStatistics();
            WinsPercentage.ClearStatistics();
            LossesValue.ClearStatistics();
            LossesPercentage.ClearStatistics();
            SurvivedInBattlesValue.ClearStatistics();
            SurvivedInBattlesPercentage.ClearStatistics();
        }

        public override void Clear()
        {
            BattlesValue.Clear();
            WinsValue.Clear();
            WinsPercentage.Clear();
            LossesValue.Clear();
            LossesPercentage.Clear();
            SurvivedInBattlesValue.Clear();
            SurvivedInBattlesPercentage.Clear();
        }

        #endregion Overrides

        #region Protected methods

        protected override void ReinitializeCurrent()
        {
            // With no current summary there is nothing to format, so the items keep whatever
            // CurrentValue they already had.
            if (Current == null)
            {
                return;
            }

            // Counts are formatted as numbers, and each percentage item formats the same count
            // with ToCultureAwarePercentage; for example, WinsValue and WinsPercentage are both
            // built from Current.Wins.
            BattlesValue.CurrentValue = Current.Battles.ToCultureAwareNumberString();
            WinsValue.CurrentValue = Current.Wins.ToCultureAwareNumberString();
            WinsPercentage.CurrentValue = Current.Wins.ToCultureAwarePercentage();
            LossesValue.CurrentValue = Current.Losses.ToCultureAwareNumberString();
            LossesPercentage.CurrentValue = Current.Losses.ToCultureAwarePercentage();
            SurvivedInBattlesValue.CurrentValue = Current.SurvivedInBattles.ToCultureAwareNumberString();
            SurvivedInBattlesPercentage.CurrentValue = Current.SurvivedInBattles.ToCultureAwarePercentage();
        }

        protected override void ReinitializeStatistics()
        {
            // Unlike ReinitializeCurrent this has no null guard, so Current and Statistics must
            // both be set before it runs; each item receives the same field from both summaries
            // and computes its comparison itself.
            var currentModel = Current;
            var statisticsModel = Statistics;

            BattlesValue.UpdateNumberStatistics(currentModel.Battles, statisticsModel.Battles);
            WinsValue.UpdateNumberStatistics(currentModel.Wins, statisticsModel.Wins);
            WinsPercentage.UpdatePercentageStatistics(currentModel.Wins, statisticsModel.Wins);
            // The extra true marks the losses items, matching the IsStatisticsInversed flag they
            // were built with.
            LossesValue.UpdateNumberStatistics(currentModel.Losses, statisticsModel.Losses, true);
            LossesPercentage.UpdatePercentageStatistics(currentModel.Losses, statisticsModel.Losses, true);
            SurvivedInBattlesValue.UpdateNumberStatistics(currentModel.SurvivedInBattles, statisticsModel.SurvivedInBattles);
            SurvivedInBattlesPercentage.UpdatePercentageStatistics(currentModel.SurvivedInBattles, statisticsModel.SurvivedInBattles);
        }

        #endregion Protected methods
    }
}
