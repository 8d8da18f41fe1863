/*
 * An ApplicationServiceFailureMessage with no members; only its type distinguishes it.
 */
namespace Dravaza.WOTAssistant.Application.Messages
{
    public class SearchUsersFailureMessage : ApplicationServiceFailureMessage
    {
    }
}
