/*
 * Compares NewsItem values. EqualsByKey matches only ClusterType and Guid, while Equals also needs
 * every content field, IsRead and Xaml to match, so a change of read state alone makes two
 * same-key items unequal.
 */
using Dravaza.WOTAssistant.Core.DataAccess;
using Dravaza.WOTAssistant.Domain.Rss;

namespace Dravaza.WOTAssistant.Application.Models
{
    /// <summary>
    /// A news item is keyed by its cluster and its guid date.
    /// </summary>
    public class NewsItemEqualityComparer : IEntityEqualityComparer<NewsItem>
    {
        public bool Equals(NewsItem x, NewsItem y)
        {
            return EqualsByKey(x, y) &&
                   x.Title == y.Title &&
                   x.Link == y.Link &&
                   x.Description == y.Description &&
                   x.PublicationDate == y.PublicationDate &&
                   x.ItemContent == y.ItemContent &&
                   x.IsRead == y.IsRead &&
                   x.Xaml == y.Xaml;
        }

        public int GetHashCode(NewsItem obj)
        {
            // Only the key fields feed the hash, so items equal by key, and thus by Equals, always
            // share a hash.
            return obj.Guid.GetHashCode() ^ obj.ClusterType.GetHashCode();
        }

        public bool EqualsByKey(NewsItem x, NewsItem y)
        {
            return x.ClusterType == y.ClusterType && x.Guid == y.Guid;
        }
    }
}
