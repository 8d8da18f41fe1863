/*
 * Session-only request whose cluster and validity come entirely from the session it wraps.
 */
using Dravaza.WOTAssistant.Domain.Authentication;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	public class UserStatisticsInitRequest : SessionBasedOperationRequest
	{
		public UserStatisticsInitRequest(Session session)
			: base(session)
		{
		}
	}
}
