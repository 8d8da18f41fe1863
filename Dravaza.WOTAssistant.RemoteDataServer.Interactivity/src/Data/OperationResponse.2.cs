namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
    /// <summary>
    /// Cancelled is separate from Error, so a cancelled operation need not carry an error kind.
    /// </summary>
    public enum StatusType
    {
        Ok,
        Cancelled,
        Error
    }

    public enum ErrorType
    {
        /// <summary>
        /// Listed first, so it is the default value of the enum.
        /// </summary>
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
