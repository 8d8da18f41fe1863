/*
 * Carries one notice to the notice box handler, which reads its title, text and optional action
 * button address and title.
 */
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Messages
{
    /// <summary>
    /// Represents operation successfully completed message
    /// </summary>
    public class GetNotifyMessageCompletedMessage : SuccessMessage
    {
        public NotifyMessage NotifyMessage { get; set; }

        public bool WasProcessed { get; set; }

        public bool CanProcessNext { get; set; }
    }
}
