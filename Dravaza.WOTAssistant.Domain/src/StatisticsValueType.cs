/*
 * Periods that statistics can be viewed for; Day is the default value.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public enum StatisticsValueType
    {
        Day,
        Week,
        TwoWeeks
    }
}
