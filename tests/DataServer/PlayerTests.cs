/*
 * Checks player search, public and private account info, and period statistics against the data
 * server; each request is waited on through a Completion. Sessions come from LogIn in the base
 * class, so the token sent with each request is the hash of one the server issued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;
using Xunit;

namespace WOTAssistant.Tests.DataServer
{
    /// <summary>
    /// Search, public and private info and period statistics; the expected figures are those of
    /// stubs/DataServer/DataServer.json.
    /// </summary>
    [Collection(DataServerFixture.Collection)]
    public class PlayerTests : ProxyTestsBase
    {
        public PlayerTests(DataServerFixture fixture)
            : base(fixture)
        {
        }

        [Fact]
        public void SearchPagesThroughTheClustersPlayersWhoseNameHoldsTheQuery()
        {
            var ru = LogIn(DataServerClusterType.Ru, "ivan@example.com", "tiger1");

            // The query is matched without regard to case and only within the session's cluster,
            // and offset and limit page through the three Ru matches, two and then one.
            var firstPage = Search(ru, "TANKER", 0, 2);
            Assert.Equal(new[] { "IvanTanker", "OlgaTanker" }, firstPage.Select(m => m.NickName));
            Assert.Equal(new[] { "WOLF", "WOLF" }, firstPage.Select(m => m.Clan.Abbreviation));
            Assert.Equal(new[] { "TankerBoris" }, Search(ru, "tanker", 2, 2).Select(m => m.NickName));
            // A limit of 0 gives every match, here all three.
            Assert.Equal(3, Search(ru, "tanker", 0, 0).Count);

            var us = LogIn(DataServerClusterType.Us, "joe@example.com", "sherman4");
            // The Us session sees only the Us player whose name holds the query.
            Assert.Equal(new[] { "JoeTanker" }, Search(us, "tanker", 0, 2).Select(m => m.NickName));
        }

        [Fact]
        public void PublicInfoIsThePlayersFullProfileAndAnotherClustersPlayerIsNotFound()
        {
            var session = LogIn(DataServerClusterType.Ru, "ivan@example.com", "tiger1");

            // For account 1002 on Ru, besides the clan and summary figures, each vehicle class
            // holds one vehicle, and the vehicle and nation flag images are absolute addresses on
            // the server.
            var olga = PublicInfo(session, 1002).Data;
            Assert.Equal("OlgaTanker", olga.NickName);
            Assert.Equal("WOLF", olga.Clan.Abbreviation);
            Assert.Equal("officer", olga.ClanMember.Position);
            Assert.Equal(660, olga.GeneralSummary.Battles.IntegerValue);
            Assert.Equal(352, olga.GeneralSummary.Wins.IntegerValue);
            Assert.Equal(53, olga.Ratings.BattleAveragePerformance.Value);
            Assert.Equal(2, olga.Ratings.Battles.Place);
            var classes = new[] { olga.LightTanks, olga.MediumTanks, olga.HeavyTanks, olga.AtSpgs, olga.Spgs };
            Assert.Equal(new[] { "BT-7", "T-34", "KV-1", "SU-85", "M7 Priest" }, classes.Select(c => c.Items.Single().LocalizedName));
            Assert.Equal(180, olga.MediumTanks.Items.Single().BattlesCount);
            Assert.Equal(Url + "/static/vehicles/t34.png", olga.MediumTanks.Items.Single().VehicleImageUri.AbsoluteUri);
            Assert.Equal(Url + "/static/3.0.8.2/common/img/nation/ussr.png", olga.MediumTanks.Items.Single().NationFlagUri.AbsoluteUri);

            // Account 2001 is the Us player, so the Ru session gets UserNotFound.
            Assert.Equal(ErrorType.UserNotFound, PublicInfo(session, 2001).Error);
        }

        [Fact]
        public void PrivateInfoIsTheAccountOfTheLoggedInPlayer()
        {
            var ivanSession = LogIn(DataServerClusterType.Ru, "ivan@example.com", "tiger1");
            // Private info for the session's own account gives gold, credits and free experience,
            // and the premium and ban flags.
            var ivan = PrivateInfo(ivanSession).Data;
            Assert.Equal(1001, ivan.AccountId);
            Assert.Equal(new long[] { 1250, 2400000, 5300 }, new[] { ivan.Gold, ivan.Credits, ivan.FreeXp });
            Assert.True(ivan.IsPremium);
            Assert.False(ivan.IsBanned);

            var boris = PrivateInfo(LogIn(DataServerClusterType.Ru, "boris@example.com", "maus34")).Data;
            Assert.Equal(150000, boris.Credits);
            Assert.False(boris.IsPremium);
            // The ban end is given in Unix seconds and read back as local time.
            Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(1924992000).LocalDateTime, boris.BanExpiresOn);

            // Private info is refused with LoginError once the session's password is changed after
            // login, both to a wrong one and to the right one with "&2" appended.
            ivanSession.UserCredentials.Password = "tiger2";
            Assert.Equal(ErrorType.LoginError, PrivateInfo(ivanSession).Error);
            ivanSession.UserCredentials.Password = "tiger1&2";
            Assert.Equal(ErrorType.LoginError, PrivateInfo(ivanSession).Error);
        }

        [Fact]
        public void PeriodStatisticsAreTheProfileTwoWeeksAWeekAndADayAgo()
        {
            var done = new Completion<UserStatisticsRequest, OperationResponse<IUserPublicInfoStatistics>>();
            Proxy.GetUserPeriodStatisticsCompleted += done.Handle;
            // Period statistics need only the account id and the cluster, not a session.
            Proxy.GetUserPeriodStatisticsAsync(new UserStatisticsRequest(1001, DataServerClusterType.Ru));
            var statistics = done.Wait().Data;

            // Now 960 battles and a rating of 7450; the battles of 3, 60 and 250 hours ago are taken
            // away, the one of 500 hours ago is not.
            var periods = new[] { statistics.TwoWeeksStatisticsPublicInfo, statistics.WeekStatisticsPublicInfo, statistics.DayStatisticsPublicInfo };
            Assert.Equal(1001, statistics.AccountId);
            // Each period reaches further back. The day's figures are 6 battles and 30 rating
            // points below now, the week's are 16 and 42 below, and the two weeks' are 24 and 60
            // below. The heavy tank count drops from 260 to 250 between the day and the week.
            Assert.Equal(new long?[] { 936, 944, 954 }, periods.Select(p => p.GeneralSummary.Battles.IntegerValue));
            Assert.Equal(new long[] { 7390, 7408, 7420 }, periods.Select(p => p.Ratings.IntegratedRating.Value));
            Assert.Equal(new long[] { 250, 250, 260 }, periods.Select(p => p.HeavyTanks.Items.Single().BattlesCount));
        }

        /// <summary>
        /// Asks for one page from the given offset within the session's cluster and returns its
        /// members.
        /// </summary>
        private List<Member> Search(Session session, string query, long offset, long limit)
        {
            var done = new Completion<UsersSearchRequest, OperationResponse<PagedResult<Member>>>();
            Proxy.UsersSearchCompleted += done.Handle;
            Proxy.SearchUsersAsync(new UsersSearchRequest(session) { Query = query, Offset = offset, Limit = limit });
            return done.Wait().Data.Items.ToList();
        }

        private OperationResponse<IUserPublicInfo> PublicInfo(Session session, long accountId)
        {
            var done = new Completion<UserInfoRequest, OperationResponse<IUserPublicInfo>>();
            Proxy.LoadPublicInfoCompleted += done.Handle;
            Proxy.LoadPublicInfoAsync(new UserInfoRequest(session, accountId));
            return done.Wait();
        }

        /// <summary>
        /// Uses the session's own account id, the only account that private info is asked for here.
        /// </summary>
        private OperationResponse<PrivateAccountInfo> PrivateInfo(Session session)
        {
            var done = new Completion<UserInfoRequest, OperationResponse<PrivateAccountInfo>>();
            Proxy.LoadPrivateAccountInfoCompleted += done.Handle;
            Proxy.LoadPrivateAccountInfoAsync(new UserInfoRequest(session, session.Details.AccountId));
            return done.Wait();
        }
    }
}
