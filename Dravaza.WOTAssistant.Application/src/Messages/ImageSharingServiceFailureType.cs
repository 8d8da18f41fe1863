/*
 * Kinds of image sharing failure; Undefined comes first, so it is the default value.
 */
namespace Dravaza.WOTAssistant.Application.Messages
{
    public enum ImageSharingServiceFailureType
    {
        Undefined,
        InvalidCredentials,
        ServerError
    }
}
