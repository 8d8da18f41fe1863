/*
 * Reasons a social network post can fail, from setup and login through posting; Undefined comes
 * first, so it is the default.
 */
namespace Dravaza.WOTAssistant.Application.Messages
{
    public enum SocialNetworkPostFailureMessageType
    {
        Undefined,
        NoImageToShare,
        LoginFailed,
        PostFailed,
        InitFailed,
        NotSupportedSharing,
        FailedToOpenRequiredPage
    }
}
