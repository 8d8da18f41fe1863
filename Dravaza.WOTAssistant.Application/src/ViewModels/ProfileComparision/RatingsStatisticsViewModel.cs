/*
 * Compares two rating sets field by field, giving each of the eleven Rating entries in a Ratings
 * model its own side-by-side RatingStatisticsViewModel. Reinitialize hands each child the matching
 * rating from LeftModel and RightModel, substituting null for a missing side. Each child then
 * works out its value and place rows on its own. Clear empties every child before the base class
 * clears itself.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision
{
    public class RatingsStatisticsViewModel : ComparisionViewModelBase<Domain.Ratings>
    {
        /// <summary>
        /// The children are created up front, so Reinitialize and Clear, which use the fields
        /// directly, have an object to call from the start.
        /// </summary>
        private RatingStatisticsViewModel _integratedRating = new RatingStatisticsViewModel();
        private RatingStatisticsViewModel _generalXp = new RatingStatisticsViewModel();
        private RatingStatisticsViewModel _battleAverageXp = new RatingStatisticsViewModel();
        private RatingStatisticsViewModel _battlesCount = new RatingStatisticsViewModel();
        private RatingStatisticsViewModel _battleWins = new RatingStatisticsViewModel();
        private RatingStatisticsViewModel _battleAveragePerformance = new RatingStatisticsViewModel();
        private RatingStatisticsViewModel _damageDealt = new RatingStatisticsViewModel();
        private RatingStatisticsViewModel _enemiesSpotted = new RatingStatisticsViewModel();
        private RatingStatisticsViewModel _enemiesDefeated = new RatingStatisticsViewModel();
        private RatingStatisticsViewModel _baseCapturePoints = new RatingStatisticsViewModel();
        private RatingStatisticsViewModel _baseDefencePoints = new RatingStatisticsViewModel();

        /// <summary>
        /// Unlike the child's own Place and Value setters, these setters store the value as given.
        /// A replacement child only receives ratings at the next Reinitialize.
        /// </summary>
        public RatingStatisticsViewModel IntegratedRating
        {
            get { return _integratedRating; }
            set
            {
                _integratedRating = value;
                NotifyOfPropertyChange(() => IntegratedRating);
            }
        }

        public RatingStatisticsViewModel GeneralXp
        {
            get { return _generalXp; }
            set
            {
                _generalXp = value;
                NotifyOfPropertyChange(() => GeneralXp);
            }
        }

        public RatingStatisticsViewModel BattleAverageXp
        {
            get { return _battleAverageXp; }
            set
            {
                _battleAverageXp = value;
                NotifyOfPropertyChange(() => BattleAverageXp);
            }
        }

        public RatingStatisticsViewModel BattlesCount
        {
            get { return _battlesCount; }
            set
            {
                _battlesCount = value;
                NotifyOfPropertyChange(() => BattlesCount);
            }
        }

        public RatingStatisticsViewModel BattleWins
        {
            get { return _battleWins; }
            set
            {
                _battleWins = value;
                NotifyOfPropertyChange(() => BattleWins);
            }
        }

        public RatingStatisticsViewModel BattleAveragePerformance
        {
            get { return _battleAveragePerformance; }
            set
            {
                _battleAveragePerformance = value;
                NotifyOfPropertyChange(() => BattleAveragePerformance);
            }
        }

        public RatingStatisticsViewModel DamageDealt
        {
            // Like every child here, damage is a plain Rating comparison: the higher value is
            // better and the lower place is better.
            get { return _damageDealt; }
            set
            {
                _damageDealt = value;
                NotifyOfPropertyChange(() => DamageDealt);
            }
        }

        public RatingStatisticsViewModel EnemiesSpotted
        {
            get { return _enemiesSpotted; }
            set
            {
                _enemiesSpotted = value;
                NotifyOfPropertyChange(() => EnemiesSpotted);
            }
        }

        public RatingStatisticsViewModel EnemiesDefeated
        {
            get { return _enemiesDefeated; }
            set
            {
                _enemiesDefeated = value;
                NotifyOfPropertyChange(() => EnemiesDefeated);
            }
        }

        public RatingStatisticsViewModel BaseCapturePoints
        {
            get { return _baseCapturePoints; }
            set
            {
                _baseCapturePoints = value;
                NotifyOfPropertyChange(() => BaseCapturePoints);
            }
        }

        public RatingStatisticsViewModel BaseDefencePoints
        {
            get { return _baseDefencePoints; }
            set
            {
                _baseDefencePoints = value;
                NotifyOfPropertyChange(() => BaseDefencePoints);
            }
        }

        protected override void Reinitialize()
        {
            base.Reinitialize();

            // The child receives null for any missing side. Its own Reinitialize clears both rows
            // when both sides are null, and shows one side's text unflagged when only one is
            // present.
            _integratedRating.UpdateModels(LeftModel == null ? null : LeftModel.IntegratedRating, RightModel == null ? null : RightModel.IntegratedRating);
            _battleAveragePerformance.UpdateModels(LeftModel == null ? null : LeftModel.BattleAveragePerformance, RightModel == null ? null : RightModel.BattleAveragePerformance);
            _battleAverageXp.UpdateModels(LeftModel == null ? null : LeftModel.BattleAverageXp, RightModel == null ? null : RightModel.BattleAverageXp);
            _battleWins.UpdateModels(LeftModel == null ? null : LeftModel.BattleWins, RightModel == null ? null : RightModel.BattleWins);
            // The BattlesCount child is fed from the Battles entry of the Ratings model.
            _battlesCount.UpdateModels(LeftModel == null ? null : LeftModel.Battles, RightModel == null ? null : RightModel.Battles);
            _baseCapturePoints.UpdateModels(LeftModel == null ? null : LeftModel.BaseCapturePoints, RightModel == null ? null : RightModel.BaseCapturePoints);
            _damageDealt.UpdateModels(LeftModel == null ? null : LeftModel.DamageDealt, RightModel == null ? null : RightModel.DamageDealt);
            _baseDefencePoints.UpdateModels(LeftModel == null ? null : LeftModel.BaseDefencePoints, RightModel == null ? null : RightModel.BaseDefencePoints);
            _enemiesDefeated.UpdateModels(LeftModel == null ? null : LeftModel.EnemiesDefeated, RightModel == null ? null : RightModel.EnemiesDefeated);
            _enemiesSpotted.UpdateModels(LeftModel == null ? null : LeftModel.EnemiesSpotted, RightModel == null ? null : RightModel.EnemiesSpotted);
            _generalXp.UpdateModels(LeftModel == null ? null : LeftModel.GeneralXp, RightModel == null ? null : RightModel.GeneralXp);
        }

        /// <summary>
        /// Clears all eleven children directly instead of going through Reinitialize, so their rows
        /// empty without reading LeftModel or RightModel.
        /// </summary>
        public override void Clear()
        {
            _integratedRating.Clear();
            _battleAveragePerformance.Clear();
            _battleAverageXp.Clear();
            _battleWins.Clear();
            _battlesCount.Clear();
            _baseCapturePoints.Clear();
            _damageDealt.Clear();
            _baseDefencePoints.Clear();
            _enemiesDefeated.Clear();
            _enemiesSpotted.Clear();
            _generalXp.Clear();
            base.Clear();
        }
    }
}
