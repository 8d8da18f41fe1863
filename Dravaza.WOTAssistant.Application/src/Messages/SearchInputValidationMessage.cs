/*
 * Failure message with no data; unless it is Silent, the UI handler shows the invalid search input
 * text.
 */
namespace Dravaza.WOTAssistant.Application.Messages
{
    public class SearchInputValidationMessage : FailureMessage
    {
    }
}
