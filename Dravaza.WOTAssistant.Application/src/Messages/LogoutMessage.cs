namespace Dravaza.WOTAssistant.Application.Messages
{
    /// <summary>
    /// Asks for the session to be signed out and the cached user data to be dropped.
    /// </summary>
    public class LogoutMessage
    {
    }
}
