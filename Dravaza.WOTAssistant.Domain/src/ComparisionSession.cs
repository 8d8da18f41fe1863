/*
 * Holds the two account ids being compared, plus a selection-target enum.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public class ComparisionSession
    {
        public long FirstAccountId { get; set; }

        public long SecondAccountId { get; set; }

        /// <summary>
        /// Empty only when neither id is positive.
        /// </summary>
        public bool IsEmpty { get { return FirstAccountId <= 0 && SecondAccountId <= 0; } }
    }

    public enum ComparisionSelectionType
    {
        Default,
        First,
        Second,
        Profile,
    }
}
