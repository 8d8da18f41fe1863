/*
 * Checks that the app restores its pages after being deactivated and brought back from a
 * tombstone. A profile comes back as a new view model with its figures reloaded, and the search
 * page behind it keeps its query and results. A news article keeps the item the user stepped to,
 * not the one first opened.
 */
using Dravaza.WOTAssistant.Application.ViewModels;
using Dravaza.WOTAssistant.Application.ViewModels.Profile;
using Xunit;

namespace WOTAssistant.Tests.App
{
    public class SuspendTests : PhoneTestsBase
    {
        [Fact]
        public void AfterATombstoneTheProfileComesBackWithItsNumbersBackShowsTheSearchAndAnArticleStaysTheSteppedToOne()
        {
            Start();
            LogIn("ivan@example.com", "tiger1", "Ru");
            Run("tap NavigateToFavourite", "tap NavigateToSearchUsers", "set QueryText tanker", "tap Search", "set CurrentUser Users[1]", "tap PickupProfile");
            var before = Assert.IsType<ProfilePageViewModel>(Phone.Page);

            // The tombstoned activation rebuilds the page, so the profile must be a different
            // instance that is still active and filled.
            Run("deactivate", "activate tombstoned");

            var profile = Assert.IsType<ProfilePageViewModel>(Phone.Page);
            Assert.NotSame(before, profile);
            Assert.True(profile.IsActive);
            Assert.Equal("OlgaTanker", profile.UserNickName);
            Assert.Equal("660", profile.ProfileSummary.GeneralSummary.BattlesValue.CurrentValue);

            Run("back");
            var search = Assert.IsType<SearchUsersPageViewModel>(Phone.Page);
            Assert.Equal("tanker", search.QueryText);
            // These are the three players whose names hold "tanker".
            Assert.Equal(3, search.Users.Count);

            // Opening the first article and stepping once lands on the second article of the feed,
            // and that is the article shown after the next tombstone.
            Run("back", "back", "tap NavigateToNews", "set CurrentItem WotNews[0]", "tap NavigateToNewsItem", "tap GoToNextNewsItem", "deactivate", "activate tombstoned");
            Assert.Equal("Medium tanks cost less", Assert.IsType<NewsItemPageViewModel>(Phone.Page).CurrentItem.Title);
        }
    }
}
