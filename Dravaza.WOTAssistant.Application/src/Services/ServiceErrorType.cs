/*
 * Enumerates the kinds of failure a service can report, such as connectivity, data server, proxy,
 * login and permission errors.
 */
namespace Dravaza.WOTAssistant.Application.Services
{
    public enum ServiceErrorType
    {
        /// <summary>
        /// Unexpected is the first member, so it is this enum's default value of zero.
        /// </summary>
        Unexpected,
        NetworkConnectivityIssue,
        DataServerError,
        UnexpectedDataServerError,
        ApplicationProxyError,
        UserPermissionDenied,
        UserLoginError,
        UserNotFound,
        UserProfileClosed,
        ToManyRetries
    }
}
