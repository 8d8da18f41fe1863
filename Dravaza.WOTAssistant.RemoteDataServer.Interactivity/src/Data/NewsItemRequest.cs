/*
 * Requests one news item on a cluster; Guid and Url are set after construction, and IsValid checks
 * only the cluster.
 */
using System;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	public class NewsItemRequest : OperationRequest
	{
		public NewsItemRequest(DataServerClusterType cluster)
		{
			Cluster = cluster;
		}

		public DateTime Guid { get; set; }

		public string Url {get; set;}
	}
}
