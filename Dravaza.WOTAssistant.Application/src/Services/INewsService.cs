/*
 * Loads the news list for a data server cluster and the content of one news item. Both Begin
 * methods return nothing, so their results must arrive through the paired Completed and Failed
 * events, which carry the items or the error.
 */
namespace Dravaza.WOTAssistant.Application.Services
{
    using System;
    using System.Collections.Generic;

    using Dravaza.WOTAssistant.Domain;
    using Dravaza.WOTAssistant.Domain.Rss;

    public interface INewsService
    {
        event EventHandler<System.EventArgs<IEnumerable<NewsItem>>> LoadNewsCompleted;
        event EventHandler<ServiceErrorEventArgs> LoadNewsFailed;

        event EventHandler<System.EventArgs<NewsItem>> LoadNewsItemContentCompleted;
        event EventHandler<ServiceErrorEventArgs> LoadNewsItemContentFailed;

        void BeginLoadNews(DataServerClusterType clusterType);
        void BeginLoadNewsItemContent(NewsItem item, DataServerClusterType cluster);
    }
}
