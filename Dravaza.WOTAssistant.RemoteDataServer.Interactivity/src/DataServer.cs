/*
 * Declares the contract for an asynchronous remote data server and its configuration. Each
 * operation is a void method that takes a request object. Its result arrives later through a
 * matching completed event, whose arguments pair the original request with a typed response.
 * Because the methods return nothing, that event is the only place a result is delivered. The
 * configuration interfaces supply the base and relative URIs, methods that build full endpoint
 * URIs, and descriptive strings such as product, version and platform.
 */
using System;
using System.Windows;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;
using Dravaza.WOTAssistant.Domain.Rss;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity
{
    /// <summary>
    /// The constraints limit T to OperationRequest types and U to OperationResponse types, so a
    /// handler gets both the request it started and its typed response.
    /// </summary>
    public delegate void AsyncOperationCompletedEventHandler<T, U>(object sender, AsyncOperationCompletedEventArgs<T, U> e)
        where T : OperationRequest
        where U : OperationResponse;

    public interface IDataServer
    {
        void OpenSessionAsync(OpenSessionRequest request);
        void AuthenticateUserAsync(AuthenticateUserRequest request);
        void SearchUsersAsync(UsersSearchRequest request);
        /// <summary>
        /// Takes the base OperationRequest, so no news-specific parameters can be passed; the items
        /// come back as an enumerable in LoadingNewsCompleted.
        /// </summary>
        void LoadNewsAsync(OperationRequest request);
        void LoadNewsItemContentAsync(NewsItemRequest request);
        void GetUserPeriodStatisticsAsync(UserStatisticsRequest request);
        /// <summary>
        /// Its completion is reported through GetNotifyMessagesCompleted, declared last in the
        /// interface.
        /// </summary>
        void GetNotifyMessagesAsync(NotifyMessageRequest request);
        event AsyncOperationCompletedEventHandler<OpenSessionRequest, OperationResponse<string>> OpenSessionCompleted;
        event AsyncOperationCompletedEventHandler<AuthenticateUserRequest, OperationResponse<SessionDetails>> AuthenticateUserCompleted;
        event AsyncOperationCompletedEventHandler<UsersSearchRequest, OperationResponse<PagedResult<Member>>> UsersSearchCompleted;
        event AsyncOperationCompletedEventHandler<OperationRequest,OperationResponse <System.Collections.Generic.IEnumerable<NewsItem>>> LoadingNewsCompleted;
        event AsyncOperationCompletedEventHandler<NewsItemRequest, OperationResponse<NewsItem>> LoadingNewsItemContentCompleted;
        event AsyncOperationCompletedEventHandler<UserStatisticsRequest, OperationResponse<IUserPublicInfoStatistics>> GetUserPeriodStatisticsCompleted;
        /// <summary>
        /// Sends public info interaction request
        /// </summary>
        /// <param name="request">The request.</param>
        void LoadPublicInfoAsync(UserInfoRequest request);
        /// <summary>
        /// Sends private account info interaction request (<see cref="PrivateAccountInfo"/>).
        /// </summary>
        /// <param name="request">The request.</param>
        void LoadPrivateAccountInfoAsync(UserInfoRequest request);

        /// <summary>
        /// Unlike the other events, these two use the standard EventHandler&lt;TEventArgs&gt;, but
        /// handlers still take the same (sender, args) shape. Both Load methods take a
        /// UserInfoRequest, so the event that fires is what tells the two results apart.
        /// </summary>
        event EventHandler<AsyncOperationCompletedEventArgs<UserInfoRequest, OperationResponse<IUserPublicInfo>>> LoadPublicInfoCompleted;
        event EventHandler<AsyncOperationCompletedEventArgs<UserInfoRequest, OperationResponse<PrivateAccountInfo>>> LoadPrivateAccountInfoCompleted;

        event AsyncOperationCompletedEventHandler<NotifyMessageRequest, OperationResponse<NotifyMessages>> GetNotifyMessagesCompleted;
    }

    public interface IDataServerApiConfiguration
    {
        Uri RootUri { get; }
        Uri WotRootUri { get; }
        Uri SessionRelativeUri { get; }
        Uri LoginRelativeUri { get; }
        Uri PlayerInfoRelativeUri { get; }
        Uri SearchUsersRelativeUri { get; }
        Uri GetUserPeriodStatisticsRelativeUri { get; }
        Uri UserPeriodStatisticsInitRelativeUri { get; }
        Uri NotifyMessagesRelativeUri { get; }

        /// <summary>
        /// CreateNewsUri and CreatePrivateAccountInfoUri have no matching relative URI property.
        /// </summary>
        Uri CreateSessionUri();
        Uri CreateLoginUri();
        Uri CreatePlayerInfoUri();
        Uri CreateSearchUsersUri();
        Uri CreateNewsUri();
        Uri CreateGetUserPeriodStatisticsUri();
        Uri CreateUserPeriodStatisticsInitUri();
        Uri CreateNotifyMessagesUri();
        Uri CreatePrivateAccountInfoUri();
    }

    public interface IDataServerConfiguration
    {
        IDataServerApiConfiguration ApiConfiguration { get; }
        string Company { get; }
        string Product { get; }
        string Server { get; }
        string Version { get; }
        string PortalVersion { get; }
        string Platform { get; }
    }
}
