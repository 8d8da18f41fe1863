namespace Dravaza.WOTAssistant.Application.Messages
{
    /// <summary>
    /// Represents authentication failure message
    /// </summary>
    public class AuthenticationFailedMessage : ApplicationServiceFailureMessage
    {
    }
}
