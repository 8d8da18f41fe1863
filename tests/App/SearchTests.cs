/*
 * Drives the app through a simulated phone to check user search paging, favourites and profile
 * opening, and checks the favourites-and-history facade directly. The first test works only
 * through Run commands that tap or set, and reads the current page's view model from Phone.Page.
 * The second builds the facade by hand and switches the signed-in owner through an
 * AuthorizationProvider, to show that stored members are kept apart per account and cluster.
 */
using System.Linq;
using Dravaza.WOTAssistant.Application.Facades.Impl;
using Dravaza.WOTAssistant.Application.Infrastructure;
using Dravaza.WOTAssistant.Application.Services.Impl;
using Dravaza.WOTAssistant.Application.ViewModels;
using Dravaza.WOTAssistant.Core.DataAccess.IsolatedStorage;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;
using Dravaza.WOTAssistant.OMAS.Authorization;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;
using Caliburn.Micro;
using Xunit;

namespace WOTAssistant.Tests.App
{
    public class SearchTests : PhoneTestsBase
    {
        [Fact]
        public void SearchShowsMoreResultsMarksAFavouriteAndOpensAPickedProfile()
        {
            Start();
            LogIn("ivan@example.com", "tiger1", "Ru");

            // The query matches 21 users, so the first page holds 20 and HasDataForLoading shows
            // that a further page is there.
            Run("tap NavigateToFavourite", "tap NavigateToSearchUsers", "set QueryText recruit", "tap Search");
            var search = Assert.IsType<SearchUsersPageViewModel>(Phone.Page);
            Assert.Equal(20, search.Users.Count);
            Assert.True(search.HasDataForLoading);

            // Loading more appends the 21st user, and with none left HasDataForLoading is cleared.
            Run("tap SearchMoreUsers");
            Assert.Equal("Recruit21", search.Users.Last().NickName);
            Assert.False(search.HasDataForLoading);

            // Marking the first result sets its IsFavourite flag, and FavouriteUsers then holds
            // just that user.
            Run("tap AddToFavourites Users[0]");
            Assert.True(search.Users[0].IsFavourite);
            Assert.Equal(new[] { "Recruit01" }, search.FavouriteUsers.Select(u => u.NickName));

            // Picking the third result opens the profile of account 1103.
            Run("set CurrentUser Users[2]", "tap PickupProfile");
            Assert.Equal(1103, Assert.IsType<Dravaza.WOTAssistant.Application.ViewModels.Profile.ProfilePageViewModel>(Phone.Page).UserAccountId);
        }

        [Fact]
        public void FavouritesAndHistoryAreKeptPerOwnerAndClusterAndARemovedFavouriteStaysInHistory()
        {
            var authorization = new AuthorizationProvider();
            var facade = new UserSearchHistoryFacade(new Silent(), null, authorization, new IsolatedStorageRepositoryFactory(null),
                new UsersSearchService(null, new RemoteDataServerProxy(null, new DebugNetworkManager())));
            // Signs in as account 1 on Ru and drops what an earlier run may have left in storage
            // for that owner, so the checks below start from nothing.
            SignIn(authorization, 1, DataServerClusterType.Ru);
            facade.DeleteFromFavourites(10);
            facade.ClearRememberedMembers();

            facade.AddToFavourites(new Member { AccountId = 10, NickName = "Ten" });
            facade.AddToRemembered(new Member { AccountId = 11, NickName = "Eleven" });
            // Another account on the same cluster, and then the same account on another cluster,
            // both see empty lists.
            SignIn(authorization, 2, DataServerClusterType.Ru);
            Assert.Empty(facade.GetFavouriteMembers());
            SignIn(authorization, 1, DataServerClusterType.Us);
            Assert.Empty(facade.GetFavouriteMembers());
            Assert.Empty(facade.GetRememberedMembers());

            SignIn(authorization, 1, DataServerClusterType.Ru);
            Assert.Equal(new[] { "Ten" }, facade.GetFavouriteMembers().Select(m => m.NickName));
            // DeleteFromFavourites returns true when the member was a favourite, and the removed
            // member is still listed among the remembered members, after "Eleven".
            Assert.True(facade.DeleteFromFavourites(10));
            Assert.Empty(facade.GetFavouriteMembers());
            Assert.Equal(new[] { "Eleven", "Ten" }, facade.GetRememberedMembers().Select(m => m.NickName));

            facade.ClearRememberedMembers();
            Assert.Empty(facade.GetRememberedMembers());
        }

        /// <summary>
        /// Signs in a session that carries only the account id and the cluster, the two values that
        /// tell the facade's owners apart in this test.
        /// </summary>
        private static void SignIn(AuthorizationProvider authorization, long accountId, DataServerClusterType cluster)
        {
            authorization.SignIn(new Session { Details = new SessionDetails { AccountId = accountId }, UserCredentials = new Credentials { Domain = cluster } });
        }

        /// <summary>
        /// Takes every subscribe, unsubscribe and publish call and does nothing, so the facade can
        /// publish with no subscriber.
        /// </summary>
        private sealed class Silent : IEventAggregator
        {
            public void Subscribe(object instance)
            {
            }

            public void Unsubscribe(object instance)
            {
            }

            public void Publish(object message)
            {
            }
        }
    }
}
