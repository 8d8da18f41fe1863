/*
 * Opens the own profile through scripted steps and checks the summary, the ratings, the single
 * medium tank, the private gold and the change in battles. That change goes from +6 to +16 when
 * the second statistics period is chosen.
 */
using System.Linq;
using Dravaza.WOTAssistant.Application.ViewModels.Profile;
using Xunit;

namespace WOTAssistant.Tests.App
{
    public class ProfileTests : PhoneTestsBase
    {
        [Fact]
        public void TheOwnProfileShowsItsSummaryRatingsVehiclesPrivateInfoAndTheWeeksChange()
        {
            Start();
            LogIn("ivan@example.com", "tiger1", "Ru");

            Run("tap NavigateToProfile");
            var profile = Assert.IsType<ProfilePageViewModel>(Phone.Page);
            Assert.Equal("960", profile.ProfileSummary.GeneralSummary.BattlesValue.CurrentValue);
            Assert.Equal("7,450", profile.Ratings.IntegratedRating.Value.CurrentValue);
            Assert.Equal("1", profile.Ratings.IntegratedRating.Place.CurrentValue);
            var t34 = profile.VehiclesStatistics.MediumTanks.Items.Single();
            Assert.Equal("T-34", t34.LocalizedName);
            Assert.Equal("V", t34.LevelAsRoman);
            Assert.Equal("1,250", profile.PrivateAccountInfo.Gold);
            Assert.Equal("+6", profile.ProfileSummary.GeneralSummary.BattlesValue.StatisticsValue);

            // The same BattlesValue object is read again after the period changes, so the view
            // model must update it in place.
            Run("set CurrentStatisticsPeriod StatisticsPeriods[1]");
            Assert.Equal("+16", profile.ProfileSummary.GeneralSummary.BattlesValue.StatisticsValue);
        }
    }
}
