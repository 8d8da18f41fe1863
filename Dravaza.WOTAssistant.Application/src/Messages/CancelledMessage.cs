namespace Dravaza.WOTAssistant.Application.Messages
{
    /// <summary>
    /// Represents a message that operation was cancelled.
    /// </summary>
    public abstract class CancelledMessage
    {
    }
}
