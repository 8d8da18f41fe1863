/*
 * Bundles the general, battle and experience summaries that describe an account's overall record.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public interface IGeneralStatistics
    {
        GeneralSummary GeneralSummary { get; set; }

        BattlesSummary BattlesSummary { get; set; }

        ExperienceSummary ExperienceSummary { get; set; }
    }
}
