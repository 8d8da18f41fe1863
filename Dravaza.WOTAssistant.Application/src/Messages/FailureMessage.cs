/*
 * Base for failure messages; a Silent Mode keeps the UI handler from showing a box.
 */
namespace Dravaza.WOTAssistant.Application.Messages
{
    public abstract class FailureMessage
    {
        public FailureMessageMode Mode { get; set; }
    }
}
