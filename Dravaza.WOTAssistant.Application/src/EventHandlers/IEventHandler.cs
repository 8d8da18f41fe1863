namespace Dravaza.WOTAssistant.Application.EventHandlers
{
    /// <summary>
    /// Marks handlers that are subscribed once at start-up, so resolving them never subscribes
    /// them again.
    /// </summary>
    public interface IEventHandler
    {
    }
}
