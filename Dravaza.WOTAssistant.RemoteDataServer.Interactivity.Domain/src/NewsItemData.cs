/*
 * Plain news item record with title, link, description, content and two DateTime values. It
 * carries no data-contract attributes, so no key renaming applies to it.
 */
using System;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    public class NewsItemData
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public string Description { get; set; }
        public string ItemContent { get; set; }
        public DateTime PublicationDate { get; set; }
        public DateTime Guid { get; set; }
    }
}
