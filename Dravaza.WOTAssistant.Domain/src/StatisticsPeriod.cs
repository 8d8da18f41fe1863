/*
 * Pairs a display title with the statistics period it selects.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public class StatisticsPeriod
    {
        public string Title { get; set; }
        public StatisticsValueType Value { get; set; }
    }
}
