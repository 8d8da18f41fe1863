/*
 * Asks for one account's info within a session; AccountId and ExceptionsWhoCaresMode are stored as
 * given, and IsValid also requires a positive AccountId.
 */
using Dravaza.WOTAssistant.Domain.Authentication;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	public class UserInfoRequest : SessionBasedOperationRequest
	{
		public UserInfoRequest(Session session, long accountId, bool exceptionsWhoCaresMode = false)
			: base(session)
		{
			AccountId = accountId;
			ExceptionsWhoCaresMode = exceptionsWhoCaresMode;
		}

		public long AccountId { get; set; }
		public bool ExceptionsWhoCaresMode { get; set; }

		public override bool IsValid
		{
			get { return base.IsValid && (AccountId > 0); }
		}
	}
}
