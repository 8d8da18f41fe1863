/*
 * Failure message whose FailureType selects which image sharing error text the UI handler shows.
 */
namespace Dravaza.WOTAssistant.Application.Messages
{
    public class ImageSharingServiceFailureMessage : FailureMessage
    {
        public ImageSharingServiceFailureType FailureType { get; set; }
    }
}
