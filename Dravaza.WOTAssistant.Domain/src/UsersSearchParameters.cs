/*
 * Paging parameters for a user search.
 */
namespace Dravaza.WOTAssistant.Domain
{
    public class UsersSearchParameters
    {
        public string Query { get; set; }

        /// <summary>
        /// Derived from page size and pages loaded: Limit 20 and PagesLoaded 3 give Offset 60.
        /// </summary>
        public long Offset { get { return Limit*PagesLoaded; } }

        public long Limit { get; set; }

        public int PagesLoaded { get; set; }
    }
}
