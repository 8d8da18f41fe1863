namespace Dravaza.WOTAssistant.Application.Infrastructure
{
    /// <summary>
    /// Marks the service that shows notification messages to the user.
    /// </summary>
    public interface INotificationManager
    {
    }
}
