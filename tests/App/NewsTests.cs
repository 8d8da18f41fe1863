/*
 * Drives the news pages through scripted steps. The first test opens the list, reads the second
 * article, moves on to the third, and checks that both stay marked read after the app is started
 * again. It also checks that after the browser step, the dormant activation and going back,
 * tapping another article opens that one. The second test points the data server variable at port
 * 1 of the local machine and expects the load-failure notice, with the page no longer busy.
 */
using System;
using System.Linq;
using Dravaza.WOTAssistant.Application.ViewModels;
using Dravaza.WOTAssistant.Localization;
using Xunit;

namespace WOTAssistant.Tests.App
{
    public class NewsTests : PhoneTestsBase
    {
        [Fact]
        public void TheNewsListOpensAnArticleMovesToTheNextKeepsTheReadMarksAfterARestartAndOpensTheTappedArticleAfterTheBrowser()
        {
            Start();
            LogIn("ivan@example.com", "tiger1", "Ru");

            Run("tap NavigateToNews");
            var news = Assert.IsType<NewsPageViewModel>(Phone.Page);
            Assert.Equal(new[] { "Clan tournament", "Medium tanks cost less", "Winter maintenance" }, news.WotNews.Select(n => n.Title));

            Run("set CurrentItem WotNews[1]", "tap NavigateToNewsItem");
            var item = Assert.IsType<NewsItemPageViewModel>(Phone.Page);
            Assert.StartsWith("<Section", item.CurrentItem.Xaml);
            Assert.Contains("currency-credit.png", item.CurrentItem.Xaml);
            Run("tap GoToNextNewsItem");
            Assert.Equal("Winter maintenance", item.CurrentItem.Title);
            Run("back");
            // Only the second and third are read: the first was never opened, and the third was
            // reached through GoToNextNewsItem.
            Assert.Equal(new[] { false, true, true }, news.WotNews.Select(n => n.IsRead));

            Phone.Start(false);
            LogIn("ivan@example.com", "tiger1", "Ru");
            Run("tap NavigateToNews");
            Assert.Equal(new[] { false, true, true }, Assert.IsType<NewsPageViewModel>(Phone.Page).WotNews.Select(n => n.IsRead));

            Run("set CurrentItem WotNews[1]", "tap NavigateToNewsItem", "tap NewsBrowserNavigating http://example.com/", "activate dormant", "back");
            Run("set CurrentItem WotNews[0]", "tap NavigateToNewsItem");
            Assert.Equal("Clan tournament", Assert.IsType<NewsItemPageViewModel>(Phone.Page).CurrentItem.Title);
        }

        [Fact]
        public void ANewsFeedThatCannotBeReachedShowsTheFailureNotice()
        {
            Start();
            LogIn("ivan@example.com", "tiger1", "Ru");
            string server = Environment.GetEnvironmentVariable("WOTASSISTANT_DATA_SERVER_URL");
            Environment.SetEnvironmentVariable("WOTASSISTANT_DATA_SERVER_URL", "http://127.0.0.1:1");
            try
            {
                string output = Run("tap NavigateToNews");

                Assert.Contains(ApplicationNotificationResources.LoadNewsError, output);
                Assert.False(Assert.IsType<NewsPageViewModel>(Phone.Page).IsBusy);
            }
            finally
            {
                // The finally block restores the previous value even when an assert fails, so
                // later tests see the former server address.
                Environment.SetEnvironmentVariable("WOTASSISTANT_DATA_SERVER_URL", server);
            }
        }
    }
}
