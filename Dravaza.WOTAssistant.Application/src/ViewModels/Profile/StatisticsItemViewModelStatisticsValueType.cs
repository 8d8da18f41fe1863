/*
 * Classifies how a statistics value compares: equal, better or worse.
 */
namespace Dravaza.WOTAssistant.Application.ViewModels.Profile
{
    public enum StatisticsItemViewModelStatisticsValueType
    {
        Equal,
        Better,
        Worse
    }
}
