namespace Dravaza.WOTAssistant.Application.Messages
{
    /// <summary>
    /// Represents news loading failure.
    /// </summary>
    public class LoadNewsFailureMessage : ApplicationServiceFailureMessage
    {
    }
}
