/*
 * Shows a player's ratings as eleven child rating view models, one for each rating in the domain
 * Ratings object. Each public operation is sent to all eleven children. ReinitializeCurrent gives
 * each child its part of Current, ReinitializeStatistics gives it its part of Statistics, and
 * ClearStatistics and Clear reset the children. Every child is created in the constructor with the
 * same hasStatistics flag. The setters put in a new child with that flag when they are assigned
 * null, so the properties are never null. A new rating kind needs a field, a constructor line, a
 * property and a line in each of the four methods.
 */
using Dravaza.WOTAssistant.Domain;
namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    public class RatingsStatisticsViewModel : StatisticsViewModelBase<Ratings, Ratings>
    {
        private RatingStatisticsViewModel _integratedRating;
        private RatingStatisticsViewModel _generalXp;
        private RatingStatisticsViewModel _battleAverageXp;
        private RatingStatisticsViewModel _battlesCount;
        private RatingStatisticsViewModel _battleWins;
        private RatingStatisticsViewModel _battleAveragePerformance;
        private RatingStatisticsViewModel _damageDealt;
        private RatingStatisticsViewModel _enemiesSpotted;
        private RatingStatisticsViewModel _enemiesDefeated;
        private RatingStatisticsViewModel _baseCapturePoints;
        private RatingStatisticsViewModel _baseDefencePoints;
        /// <summary>
        /// Stored so that setters given null can build a replacement child that matches the ones
        /// the constructor made.
        /// </summary>
        private readonly bool _hasStatistics;
        /// <summary>
        /// Creates every child up front, so the eleven properties can be bound and updated before
        /// any data arrives.
        /// </summary>
        public RatingsStatisticsViewModel(bool hasStatistics)
        {
            _hasStatistics = hasStatistics;
            _integratedRating = new RatingStatisticsViewModel(_hasStatistics);
            _generalXp = new RatingStatisticsViewModel(_hasStatistics);
            _battleAverageXp = new RatingStatisticsViewModel(_hasStatistics);
            _battlesCount = new RatingStatisticsViewModel(_hasStatistics);
            _battleWins = new RatingStatisticsViewModel(_hasStatistics);
            _battleAveragePerformance = new RatingStatisticsViewModel(_hasStatistics);
            _damageDealt = new RatingStatisticsViewModel(_hasStatistics);
            _enemiesSpotted = new RatingStatisticsViewModel(_hasStatistics);
            _enemiesDefeated = new RatingStatisticsViewModel(_hasStatistics);
            _baseCapturePoints = new RatingStatisticsViewModel(_hasStatistics);
            _baseDefencePoints = new RatingStatisticsViewModel(_hasStatistics);
        }

        public RatingStatisticsViewModel IntegratedRating
        {
            get { return _integratedRating; }
            // The setter is public. A null value puts in a new child with the stored flag instead
            // of leaving the slot empty, and the change notification lets bound views pick up the
            // new instance.
            set
            {
                _integratedRating = value ?? new RatingStatisticsViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => IntegratedRating);
            }
        }

        public RatingStatisticsViewModel BattleAveragePerformance
        {
            get { return _battleAveragePerformance; }
            set
            {
                _battleAveragePerformance = value ?? new RatingStatisticsViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => BattleAveragePerformance);
            }
        }

        public RatingStatisticsViewModel BattleAverageXp
        {
            get { return _battleAverageXp; }
            set
            {
                _battleAverageXp = value ?? new RatingStatisticsViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => BattleAverageXp);
            }
        }

        public RatingStatisticsViewModel BattleWins
        {
            get { return _battleWins; }
            set
            {
                _battleWins = value ?? new RatingStatisticsViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => BattleWins);
            }
        }

        public RatingStatisticsViewModel BattlesCount
        {
            get { return _battlesCount; }
            set
            {
                _battlesCount = value ?? new RatingStatisticsViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => BattlesCount);
            }
        }

        public RatingStatisticsViewModel DamageDealt
        {
            get { return _damageDealt; }
            set
            {
                _damageDealt = value ?? new RatingStatisticsViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => DamageDealt);
            }
        }

        public RatingStatisticsViewModel BaseDefencePoints
        {
            get { return _baseDefencePoints; }
            set
            {
                _baseDefencePoints = value ?? new RatingStatisticsViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => BaseDefencePoints);
            }
        }

        public RatingStatisticsViewModel GeneralXp
        {
            get { return _generalXp; }
            set
            {
                _generalXp = value ?? new RatingStatisticsViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => GeneralXp);
            }
        }

        public RatingStatisticsViewModel EnemiesSpotted
        {
            get { return _enemiesSpotted; }
            set
            {
                _enemiesSpotted = value ?? new RatingStatisticsViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => EnemiesSpotted);
            }
        }

        public RatingStatisticsViewModel BaseCapturePoints
        {
            get { return _baseCapturePoints; }
            set
            {
                _baseCapturePoints = value ?? new RatingStatisticsViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => BaseCapturePoints);
            }
        }

        public RatingStatisticsViewModel EnemiesDefeated
        {
            get { return _enemiesDefeated; }
            set
            {
                _enemiesDefeated = value ?? new RatingStatisticsViewModel(_hasStatistics);
                NotifyOfPropertyChange(() => EnemiesDefeated);
            }
        }

        /// <summary>
        /// Reads Current once and gives each child the domain rating of the same name. BattlesCount
        /// is the one exception in naming: it receives ratings.Battles.
        /// </summary>
        protected override void ReinitializeCurrent()
        {
            var ratings = Current;
            IntegratedRating.UpdateCurrent(ratings.IntegratedRating);
            BattleAveragePerformance.UpdateCurrent(ratings.BattleAveragePerformance);
            BattleAverageXp.UpdateCurrent(ratings.BattleAverageXp);
            BattleWins.UpdateCurrent(ratings.BattleWins);
            // The view model property is called BattlesCount, but the domain member is Battles.
            // ReinitializeStatistics must use the same pairing.
            BattlesCount.UpdateCurrent(ratings.Battles);
            BaseCapturePoints.UpdateCurrent(ratings.BaseCapturePoints);
            DamageDealt.UpdateCurrent(ratings.DamageDealt);
            BaseDefencePoints.UpdateCurrent(ratings.BaseDefencePoints);
            EnemiesDefeated.UpdateCurrent(ratings.EnemiesDefeated);
            EnemiesSpotted.UpdateCurrent(ratings.EnemiesSpotted);
            GeneralXp.UpdateCurrent(ratings.GeneralXp);
        }

        /// <summary>
        /// Matches ReinitializeCurrent child for child, but passes the Statistics value to
        /// UpdateStatistics. The pairing of properties to domain members must stay the same in both
        /// methods, or a child would get current and statistics values for different ratings.
        /// </summary>
        protected override void ReinitializeStatistics()
        {
            var ratings = Statistics;
            IntegratedRating.UpdateStatistics(ratings.IntegratedRating);
            BattleAveragePerformance.UpdateStatistics(ratings.BattleAveragePerformance);
            BattleAverageXp.UpdateStatistics(ratings.BattleAverageXp);
            BattleWins.UpdateStatistics(ratings.BattleWins);
            BattlesCount.UpdateStatistics(ratings.Battles);
            BaseCapturePoints.UpdateStatistics(ratings.BaseCapturePoints);
            DamageDealt.UpdateStatistics(ratings.DamageDealt);
            BaseDefencePoints.UpdateStatistics(ratings.BaseDefencePoints);
            EnemiesDefeated.UpdateStatistics(ratings.EnemiesDefeated);
            EnemiesSpotted.UpdateStatistics(ratings.EnemiesSpotted);
            GeneralXp.UpdateStatistics(ratings.GeneralXp);
        }

        /// <summary>
        /// Calls ClearStatistics on all eleven children in the same order as the update methods.
        /// Clear below calls each child's Clear instead.
        /// </summary>
        public override void ClearStatistics()
        {
            IntegratedRating.ClearStatistics();
            BattleAveragePerformance.ClearStatistics();
            BattleAverageXp.ClearStatistics();
            BattleWins.ClearStatistics();
            BattlesCount.ClearStatistics();
            BaseCapturePoints.ClearStatistics();
            DamageDealt.ClearStatistics();
            BaseDefencePoints.ClearStatistics();
            EnemiesDefeated.ClearStatistics();
            EnemiesSpotted.ClearStatistics();
            GeneralXp.ClearStatistics();
        }

        /// <summary>
        /// The child instances are kept and only cleared, not replaced, so views bound to them do
        /// not have to rebind.
        /// </summary>
        public override void Clear()
        {
            IntegratedRating.Clear();
            BattleAveragePerformance.Clear();
            BattleAverageXp.Clear();
            BattleWins.Clear();
            BattlesCount.Clear();
            BaseCapturePoints.Clear();
            DamageDealt.Clear();
            BaseDefencePoints.Clear();
            EnemiesDefeated.Clear();
            EnemiesSpotted.Clear();
            GeneralXp.Clear();
        }
    }
}
