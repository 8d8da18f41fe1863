/*
 * Remembers the query text and which of the None, History or Search modes is active.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public class SearchSession
    {
        public enum SearchSessionMode
        {
            None,
            History,
            Search
        }

        public string QueryText { get; set; }
  
        public SearchSessionMode Mode { get; set; }
    }
}
