/*
 * Requests statistics for an account on an explicitly given cluster, without a session or
 * credentials and without constructor checks.
 */
using System.Collections.Generic;
using Dravaza.WOTAssistant.Domain;
namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	/// <summary>
	/// Represetns the request for obatining user statistics
	/// </summary>
	public class UserStatisticsRequest : OperationRequest
	{
		public UserStatisticsRequest(long accountId, DataServerClusterType dataServerClusterType)
		{
			AccountId = accountId;
			Cluster = dataServerClusterType;
		}

		public bool ExceptionsWhoCaresMode { get; set; }
		public long AccountId { get; protected set; }
		public List<string> HoursAgo { get; set; }

		/// <summary>
		/// An AccountId of zero or less, or cluster 0, surfaces only here, as an invalid request.
		/// </summary>
		public override bool IsValid
		{
			get { return base.IsValid && AccountId > 0; }
		}
	}
}
