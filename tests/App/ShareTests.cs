/*
 * Follows a news item from the news list through sharing to the Twitter sign-in page and on to a
 * successful post, checking the text Run returns and the page the app ends on.
 */
using Dravaza.WOTAssistant.Application.ViewModels;
using Dravaza.WOTAssistant.Localization;
using Xunit;

namespace WOTAssistant.Tests.App
{
    public class ShareTests : PhoneTestsBase
    {
        [Fact]
        public void ANewsItemIsPostedToTwitterAfterTheSignInPage()
        {
            Start();
            LogIn("ivan@example.com", "tiger1", "Ru");
            Run("tap NavigateToNews", "set CurrentItem WotNews[0]", "tap NavigateToNewsItem", "tap ShareNewsItem", "tap TwitterShare", "tap InitSharing");
            Assert.Contains("twitter", Assert.IsType<OAuthPageViewModel>(Phone.Page).StartUrl.Host);

            // The first browser result is a blank page and posts nothing; the second carries an
            // oauth_token, after which the item is posted, the success notice is shown and the
            // sharing options page comes back.
            string output = Run("tap ProcessBrowserResult about:blank", "tap ProcessBrowserResult http://assistant.example/?oauth_token=abc");

            Assert.Contains("posted: Clan tournament", output);
            Assert.Contains(ApplicationNotificationResources.TwitterSharingSuccess, output);
            Assert.IsType<SharingOptionsPageViewModel>(Phone.Page);
        }
    }
}
