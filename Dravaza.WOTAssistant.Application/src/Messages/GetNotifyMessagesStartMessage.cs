/*
 * Message holding only a data server cluster type, derived from the empty SuccessMessage base.
 */
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Messages
{
    public class GetNotifyMessagesStartMessage : SuccessMessage
    {
        public DataServerClusterType DataServerClusterType { get; set; }
    }
}
