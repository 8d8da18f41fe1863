/*
 * Derives from FailureMessage directly, not from ApplicationServiceFailureMessage, and adds no
 * members.
 */
namespace Dravaza.WOTAssistant.Application.Messages
{
    public class NetworkRelatedFailureMessage : FailureMessage
    {
    }
}
