/*
 * Supplies two sets of general statistics, left and right, for side-by-side comparison.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public interface ICompareGeneralStatistics
    {
        IGeneralStatistics LeftGeneralStatistics { get; }
        IGeneralStatistics RightGeneralStatistics { get; }
    }
}
