/*
 * One rating: a value, a place that may be absent, and a percentage flag.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public class Rating
    {
        public long? Place { get; set; }
        public long Value { get; set; }
        public bool IsPercentage { get; set; }
    }
}
