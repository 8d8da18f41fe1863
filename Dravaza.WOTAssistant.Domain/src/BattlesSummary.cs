/*
 * Groups the battle-activity figures of an account, each held as a SummaryEntry that can carry a
 * percent value, a numeric value or both.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public class BattlesSummary
    {
        public SummaryEntry Spotted { get; set; }
        public SummaryEntry DamageDealt { get; set; }
        public SummaryEntry CapturePoints { get; set; }
        public SummaryEntry DroppedCapturePoints { get; set; }
        public SummaryEntry Frags { get; set; }
        public SummaryEntry Hits { get; set; }
    }
}
