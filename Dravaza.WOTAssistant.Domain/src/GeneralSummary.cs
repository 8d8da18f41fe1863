/*
 * Groups win, loss, battle and survival counts, each held as a SummaryEntry.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public class GeneralSummary
    {
        public SummaryEntry Wins { get; set; }
        public SummaryEntry Losses { get; set; }
        public SummaryEntry Battles { get; set; }
        public SummaryEntry SurvivedInBattles { get; set; }
    }
}
