/*
 * Starts the app and checks its first page: the login page is active, lists the three clusters in
 * the order Us, Ru, Eu with Ru chosen, has empty credentials and has its configuration resolved.
 */
using Dravaza.WOTAssistant.Application.ViewModels;
using Dravaza.WOTAssistant.Domain;
using Xunit;

namespace WOTAssistant.Tests.App
{
    public class StartTests : PhoneTestsBase
    {
        [Fact]
        public void ThePhoneStartsTheAppOnTheLoginPageWithItsServicesResolved()
        {
            Start();

            var login = Assert.IsType<LoginPageViewModel>(Phone.Page);
            Assert.True(login.IsActive);
            Assert.Equal(new[] { DataServerClusterType.Us, DataServerClusterType.Ru, DataServerClusterType.Eu }, login.SupportedClusters);
            Assert.Equal("1.0", login.ApplicationConfiguration.CurrentApplicationVersion);
            Assert.Equal(DataServerClusterType.Ru, login.CurrentCluster);
            Assert.True(login.AreUserCredentialsEmpty);

            // Choosing the Us cluster switches the registration address to the one that holds the
            // "/premium/na/" path.
            Run("set CurrentCluster Us");
            Assert.Contains("/premium/na/", login.ApplicationConfiguration.RegistrationUrl);
        }
    }
}
