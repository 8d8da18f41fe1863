/*
 * Checks the data server's cluster notices, its news feed and the content of one article, each
 * through the proxy's event-based calls. Each private helper subscribes a fresh Completion before
 * it starts its request and then waits for that event, so one test can make several calls in turn
 * on the same proxy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Rss;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;
using Xunit;

namespace WOTAssistant.Tests.DataServer
{
    [Collection(DataServerFixture.Collection)]
    public class NewsAndNoticesTests : ProxyTestsBase
    {
        public NewsAndNoticesTests(DataServerFixture fixture)
            : base(fixture)
        {
        }

        [Fact]
        public void NoticesAreTheClustersOnesAboveFromIdWithTheLastId()
        {
            // Starting from id 0, all Ru notices come back in order, and FromId is the id of the
            // last one, here 2, ready to pass as the next starting point.
            var ru = Notices(DataServerClusterType.Ru, 0);
            Assert.Equal(new[] { "Maintenance", "Clan tournament" }, ru.Messages.Select(m => m.Title));
            Assert.Equal(2, ru.FromId);
            Assert.Null(ru.Messages.First().ActionButtonUri);
            Assert.Equal("Read more", ru.Messages.Last().ActionButtonTitle);
            Assert.Equal(Url + "/news/3/", ru.Messages.Last().ActionButtonUri);

            // Starting from 1 leaves only the notice above it, and the Us cluster has its own two
            // notices.
            Assert.Equal(new[] { "Clan tournament" }, Notices(DataServerClusterType.Ru, 1).Messages.Select(m => m.Title));
            Assert.Equal(new[] { "New vehicles", "Discounts" }, Notices(DataServerClusterType.Us, 0).Messages.Select(m => m.Title));
        }

        [Fact]
        public void NewsFeedListsTheArticlesWithLinksToTheirPages()
        {
            var news = News();

            Assert.Equal(new[] { "Winter maintenance", "Medium tanks cost less", "Clan tournament" }, news.Select(n => n.Title));
            // Each article's link is the server address followed by /news/ and the article's
            // number.
            Assert.Equal(new[] { 1, 2, 3 }.Select(id => Url + "/news/" + id + "/"), news.Select(n => n.Link));
            Assert.Equal("A week of discounts on medium tanks.", news[1].Description);
            Assert.Equal(new DateTime(2026, 12, 3, 12, 0, 0), news[1].Guid);
            // The guids are publication times, and the three must differ; the content request
            // below sends one back and gets it echoed.
            Assert.Equal(3, news.Select(n => n.Guid).Distinct().Count());
        }

        [Fact]
        public void NewsItemContentIsTheArticleAsXaml()
        {
            var item = News()[1];

            var done = new Completion<NewsItemRequest, OperationResponse<NewsItem>>();
            Proxy.LoadingNewsItemContentCompleted += done.Handle;
            // The request carries both the article's link and its guid. The answer echoes the guid
            // and gives the page as XAML, with the vehicle name and the gold currency image kept.
            Proxy.LoadNewsItemContentAsync(new NewsItemRequest(DataServerClusterType.Ru) { Url = item.Link, Guid = item.Guid });
            var content = done.Wait().Data;

            Assert.Equal(item.Guid, content.Guid);
            Assert.StartsWith("<Section", content.ItemContent);
            Assert.Contains("This week medium tanks cost less:", content.ItemContent);
            Assert.Contains("KV-1", content.ItemContent);
            Assert.Contains("currency-gold.png", content.ItemContent);
        }

        /// <summary>
        /// Completions from earlier calls stay subscribed and also collect later events, but only
        /// the new one is waited on, so each call reads its own answer.
        /// </summary>
        private NotifyMessages Notices(DataServerClusterType cluster, long fromId)
        {
            var done = new Completion<NotifyMessageRequest, OperationResponse<NotifyMessages>>();
            Proxy.GetNotifyMessagesCompleted += done.Handle;
            Proxy.GetNotifyMessagesAsync(new NotifyMessageRequest(cluster, fromId));
            return done.Wait().Data;
        }

        private List<NewsItem> News()
        {
            var done = new Completion<OperationRequest, OperationResponse<IEnumerable<NewsItem>>>();
            Proxy.LoadingNewsCompleted += done.Handle;
            Proxy.LoadNewsAsync(new OperationRequest(DataServerClusterType.Ru));
            return done.Wait().Data.ToList();
        }
    }
}
