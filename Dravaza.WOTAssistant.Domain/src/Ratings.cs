/*
 * Ratings groups eleven Rating values for one account; RatingsDefault fills each of them with
 * extreme values, place long.MaxValue and value long.MinValue, so that any real rating has a place
 * no larger and a value no smaller than the defaults.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public class Ratings
    {
        public Rating IntegratedRating { get; set; }
        public Rating BattleAveragePerformance { get; set; }
        public Rating BattleAverageXp { get; set; }
        public Rating BattleWins { get; set; }
        public Rating Battles { get; set; }
        public Rating BaseCapturePoints { get; set; }
        public Rating DamageDealt { get; set; }
        public Rating BaseDefencePoints { get; set; }
        public Rating EnemiesDefeated { get; set; }
        public Rating EnemiesSpotted { get; set; }
        public Rating GeneralXp { get; set; }
    }

    public class RatingsDefault : Ratings
    {
        /// <summary>
        /// All eleven properties are set here, and IsPercentage stays false on each.
        /// </summary>
        public RatingsDefault()
        {
            // For example, a real place of 1500 is below long.MaxValue and a real value of 0 is
            // above long.MinValue, so real figures always rank at or ahead of these defaults.
            IntegratedRating = new Rating { Place = long.MaxValue, Value = long.MinValue};
            BattleAveragePerformance = new Rating { Place = long.MaxValue, Value = long.MinValue };
            BattleAverageXp = new Rating { Place = long.MaxValue, Value = long.MinValue };
            BattleWins = new Rating { Place = long.MaxValue, Value = long.MinValue };
            BaseCapturePoints = new Rating { Place = long.MaxValue, Value = long.MinValue };
            BaseDefencePoints = new Rating { Place = long.MaxValue, Value = long.MinValue };
            Battles = new Rating { Place = long.MaxValue, Value = long.MinValue };
            DamageDealt = new Rating { Place = long.MaxValue, Value = long.MinValue };
            EnemiesDefeated = new Rating { Place = long.MaxValue, Value = long.MinValue };
            EnemiesSpotted = new Rating { Place = long.MaxValue, Value = long.MinValue };
            GeneralXp = new Rating { Place = long.MaxValue, Value = long.MinValue };
        }
    }
}
