/*
 * Drives the app through scripted steps to check the profile comparison. With only the logged-in
 * account, the page shows that nickname alone and is not busy. After a second player is chosen
 * through the user search, both sides are filled and compared. After leaving and logging in as
 * another account, the page starts again from that account.
 */
using Xunit;
using Comparision = Dravaza.WOTAssistant.Application.ViewModels.ProfileComparision;

namespace WOTAssistant.Tests.App
{
    public class CompareTests : PhoneTestsBase
    {
        [Fact]
        public void TheOwnAccountIsComparedWithAPlayerPickedThroughTheSearch()
        {
            Start();
            LogIn("ivan@example.com", "tiger1", "Ru");

            Run("tap NavigateToCompare");
            var alone = Assert.IsType<Comparision.ProfilePageViewModel>(Phone.Page);
            Assert.Equal("IvanTanker", alone.FirstNickname);
            Assert.Null(alone.SecondNickname);
            Assert.False(alone.IsBusy);

            Run("tap ChooseSecondPlayer", "tap NavigateToSearchUsers", "set QueryText olga", "tap Search", "set CurrentUser Users[0]", "tap PickupProfile");
            var both = Assert.IsType<Comparision.ProfilePageViewModel>(Phone.Page);
            Assert.Equal("OlgaTanker", both.SecondNickname);
            var battles = both.GeneralStatistics.GeneralSummary.BattlesCount;
            Assert.Equal("960", battles.LeftValue);
            Assert.Equal("660", battles.RightValue);
            // Ivan has 960 battles and Olga has 660, so the left value is the better one.
            Assert.True(battles.IsLeftValueBetter);

            Run("back", "back", "back", "back", "tap NavigateToExit");
            LogIn("joe@example.com", "sherman4", "Us");
            Run("tap NavigateToCompare");
            var next = Assert.IsType<Comparision.ProfilePageViewModel>(Phone.Page);
            Assert.Equal("JoeTanker", next.FirstNickname);
            // The left side must show Joe's 970 battles, so nothing from the first account's
            // comparison is left over.
            Assert.Equal("970", next.GeneralStatistics.GeneralSummary.BattlesCount.LeftValue);
        }
    }
}
