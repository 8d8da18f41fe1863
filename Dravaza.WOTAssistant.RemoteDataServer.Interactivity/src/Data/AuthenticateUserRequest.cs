using Dravaza.WOTAssistant.Domain.Authentication;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	/// <summary>
	/// Request to get information about logined user
	/// </summary>
	public class AuthenticateUserRequest : TokenCredentialsBasedOperationRequest
	{
		/// <summary>
		/// Needs both credentials and a non-empty access token. The base constructors throw
		/// otherwise.
		/// </summary>
		public AuthenticateUserRequest(Credentials credentials, string accessToken)
			: base(credentials, accessToken)
		{}
	}
}
