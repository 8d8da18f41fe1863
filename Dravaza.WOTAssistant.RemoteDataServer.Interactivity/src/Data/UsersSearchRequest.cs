/*
 * Session-based user search carrying Query, Offset and Limit; beyond the session checks, only a
 * null or empty Query makes it invalid.
 */
using Dravaza.WOTAssistant.Domain.Authentication;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	public class UsersSearchRequest : SessionBasedOperationRequest
	{
		public UsersSearchRequest(Session session)
			: base(session)
		{
		}

		public string Query { get; set; }
		public long Offset { get; set; }
		public long Limit { get; set; }

		public override bool IsValid
		{
			get { return base.IsValid && !string.IsNullOrEmpty(Query); }
		}
	}
}
