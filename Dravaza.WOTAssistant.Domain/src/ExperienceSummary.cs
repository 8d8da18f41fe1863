/*
 * Groups an account's total, per-battle average and maximum experience figures.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public class ExperienceSummary
    {
        public SummaryEntry Xp { get; set; }
        public SummaryEntry BattleAverageXp { get; set; }
        public SummaryEntry MaxXp { get; set; }
    }
}
