/*
 * Checks that a wrong password puts the login error into the run's output and leaves the login
 * page not busy. It then checks that the right password opens the main page with the account's
 * nickname and id 1001.
 */
using Dravaza.WOTAssistant.Application.ViewModels;
using Dravaza.WOTAssistant.Localization;
using Xunit;

namespace WOTAssistant.Tests.App
{
    public class LoginTests : PhoneTestsBase
    {
        [Fact]
        public void AWrongPasswordShowsTheLoginErrorThenTheRightOneOpensTheMainPage()
        {
            Start();

            string output = Run("set UserName ivan@example.com", "set CurrentCluster Ru", "set UserPassword tiger2", "tap Login");
            Assert.Contains(ApplicationNotificationResources.ServiceErrorUserLoginError, output);
            Assert.False(Assert.IsType<LoginPageViewModel>(Phone.Page).IsBusy);

            Run("answer 0", "answer 1", "set UserPassword tiger1", "tap Login");
            var main = Assert.IsType<MainPageViewModel>(Phone.Page);
            Assert.Equal("IvanTanker", main.NickName);
            Assert.Equal(1001, main.AccountId);
        }
    }
}
