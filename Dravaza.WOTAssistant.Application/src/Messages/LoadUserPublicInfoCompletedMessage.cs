/*
 * A SuccessMessage carrying an account id, a nickname and a DataServerClusterType cluster, all
 * settable.
 */
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Messages
{
    public class LoadUserPublicInfoCompletedMessage : SuccessMessage
    {
        public long AccountId { get; set; }

        public string Nickname { get; set; }

        public DataServerClusterType Cluster { get; set; }
    }
}
