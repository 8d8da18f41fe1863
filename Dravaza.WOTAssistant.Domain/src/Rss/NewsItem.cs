/*
 * A news entry that implements IRssFeed with settable properties and adds its content, source
 * cluster, a read flag and a Xaml string.
 */
using System;

namespace Dravaza.WOTAssistant.Domain.Rss
{
    public class NewsItem : IRssFeed
    {
        public string Title { get; set; }
        public string Link { get; set; }
        public string Description { get; set; }
        public DateTime PublicationDate { get; set; }
        public DateTime Guid { get; set; }

        public string ItemContent { get; set; }
        public DataServerClusterType ClusterType { get; set; }
        public bool IsRead { get; set; }
        public string Xaml { get; set; }
    }
}
