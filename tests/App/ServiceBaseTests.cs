/*
 * Checks that the search service turns a data server answer into either a SearchUsersCompleted
 * event with the result page or a SearchUsersFailed event whose ServiceException carries the
 * mapped error type. Both events are gathered into blocking collections, because the answers come
 * back asynchronously, and each is awaited for up to ten seconds.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Dravaza.WOTAssistant.Application.Services;
using Dravaza.WOTAssistant.Application.Services.Impl;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;
using WOTAssistant.Tests.DataServer;
using Xunit;

namespace WOTAssistant.Tests.App
{
    /// <summary>
    /// ServiceBase's routing of the data server's answers, through the search service.
    /// </summary>
    [Collection(DataServerFixture.Collection)]
    public class ServiceBaseTests : ProxyTestsBase
    {
        public ServiceBaseTests(DataServerFixture fixture)
            : base(fixture)
        {
        }

        [Fact]
        public void SearchServiceRaisesTheResultPageOrTheServerErrorAsAFailureWithItsType()
        {
            var completed = new BlockingCollection<PagedResult<Member>>();
            var failed = new BlockingCollection<ServiceException>();
            var service = new UsersSearchService(null, Proxy);
            service.SearchUsersCompleted += (s, e) => completed.Add(e.Data);
            service.SearchUsersFailed += (s, e) => failed.Add(e.Error);
            var session = LogIn(DataServerClusterType.Ru, "ivan@example.com", "tiger1");

            // With a limit of two and one page already loaded, the first two matches are skipped
            // and only the third comes back, which is the same page PlayerTests gets with offset
            // 2.
            service.SearchUsers(session, new UsersSearchParameters { Query = "tanker", Limit = 2, PagesLoaded = 1 });
            PagedResult<Member> page;
            Assert.True(completed.TryTake(out page, TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { "TankerBoris" }, page.Items.Select(m => m.NickName));

            // The server never issued this token and refuses it; the service then raises only the
            // failure, with UserPermissionDenied, and no completion.
            session.AccessToken = "unknown";
            service.SearchUsers(session, new UsersSearchParameters { Query = "tanker", Limit = 2 });
            ServiceException error;
            Assert.True(failed.TryTake(out error, TimeSpan.FromSeconds(10)));
            Assert.Equal(ServiceErrorType.UserPermissionDenied, error.ErrorType);
            Assert.Empty(completed);
        }
    }
}
