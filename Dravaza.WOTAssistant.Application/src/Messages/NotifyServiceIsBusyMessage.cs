/*
 * Empty marker message, published by the notice box handler before it acts on the user's choice.
 */
namespace Dravaza.WOTAssistant.Application.Messages
{
    public class NotifyServiceIsBusyMessage
    {
    }
}
