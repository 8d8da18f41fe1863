/*
 * Enumerates the kinds of error an operation can report; NoError comes first, so it has value zero
 * and is the enum's default.
 */
namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
    public enum ErrorType
    {
        NoError,
        Unexpected,
        UnknownError,
        InternalError,
        WoTInteractionError,
        InvalidDevicePlatform,
        InvalidApplication,
        InvalidServer,
        InvalidRequest,
        PermissionDenied,
        LoginError,
        UserNotFound,
        UserProfileClosed,
        ToManyRetries
    }
}
