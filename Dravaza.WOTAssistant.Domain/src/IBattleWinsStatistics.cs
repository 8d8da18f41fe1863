/*
 * Battle and win counts; both are settable, though implementers may derive them instead.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public interface IBattleWinsStatistics
    {
        long BattlesCount { get; set; }

        long WinsCount { get; set; }
    }
}
