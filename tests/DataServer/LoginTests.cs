/*
 * Checks the two-step login against the data server: OpenSession gives a session token, and
 * Authenticate with that token and the credentials gives either the player's session details or an
 * error.
 */
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;
using Xunit;

namespace WOTAssistant.Tests.DataServer
{
    [Collection(DataServerFixture.Collection)]
    public class LoginTests : ProxyTestsBase
    {
        public LoginTests(DataServerFixture fixture)
            : base(fixture)
        {
        }

        /// <summary>
        /// The Us case writes the login in mixed case and still succeeds, so logins are matched
        /// without regard to case.
        /// </summary>
        [Theory]
        [InlineData(DataServerClusterType.Ru, "ivan@example.com", "tiger1", "IvanTanker", 1001)]
        [InlineData(DataServerClusterType.Us, "Joe@Example.com", "sherman4", "JoeTanker", 2001)]
        public void SessionThenLoginWithTheRightPasswordGivesThePlayersDetails(DataServerClusterType cluster, string login, string password, string nick, long accountId)
        {
            var credentials = Credentials(cluster, login, password);
            var response = Authenticate(credentials, OpenSession(credentials));

            Assert.Equal(StatusType.Ok, response.Status);
            Assert.Equal(nick, response.Data.NickName);
            Assert.Equal(accountId, response.Data.AccountId);
            Assert.NotEmpty(response.Data.SessionId);
        }

        /// <summary>
        /// Each case is refused: a wrong password, the right password with "&amp;2" appended, and a
        /// Us player's login tried on the Ru cluster.
        /// </summary>
        [Theory]
        [InlineData(DataServerClusterType.Ru, "ivan@example.com", "tiger2")]
        [InlineData(DataServerClusterType.Ru, "ivan@example.com", "tiger1&2")]
        [InlineData(DataServerClusterType.Ru, "joe@example.com", "sherman4")]
        public void WrongPasswordOrAnotherClustersPlayerGivesLoginError(DataServerClusterType cluster, string login, string password)
        {
            var credentials = Credentials(cluster, login, password);
            var response = Authenticate(credentials, OpenSession(credentials));

            Assert.Equal(StatusType.Error, response.Status);
            Assert.Equal(ErrorType.LoginError, response.Error);
        }

        [Fact]
        public void LoginWithATokenNoSessionGaveIsRefused()
        {
            // The token was never produced by OpenSession, and the server refuses it with
            // PermissionDenied instead of LoginError.
            var response = Authenticate(Credentials(DataServerClusterType.Ru, "ivan@example.com", "tiger1"), "not-a-session-token");

            Assert.Equal(ErrorType.PermissionDenied, response.Error);
        }
    }
}
