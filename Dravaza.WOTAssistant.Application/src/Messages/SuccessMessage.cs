/*
 * Empty base class for success messages, such as the two notice messages.
 */
namespace Dravaza.WOTAssistant.Application.Messages
{
    public abstract class SuccessMessage
    {
    }
}
