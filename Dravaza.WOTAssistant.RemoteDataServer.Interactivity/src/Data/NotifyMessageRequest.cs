/*
 * Requests notification messages for a cluster starting from a given id; validity rests only on
 * the cluster being nonzero.
 */
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	public class NotifyMessageRequest : OperationRequest
	{
		public NotifyMessageRequest(DataServerClusterType dataServerClusterType, long fromId)
		{
			Cluster = dataServerClusterType;
			FromId = fromId;
		}

		public long FromId { get; protected set; }
	}
}
