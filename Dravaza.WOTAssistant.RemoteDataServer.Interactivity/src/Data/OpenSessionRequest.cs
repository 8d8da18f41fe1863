using Dravaza.WOTAssistant.Domain.Authentication;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	/// <summary>
	/// Represents the open session request.
	/// </summary>
	public class OpenSessionRequest : CredentialsBasedOperationRequest
	{
		/// <summary>
		/// Opens a session from credentials alone. The cluster comes from the credentials' domain.
		/// </summary>
		public OpenSessionRequest(Credentials credentials)
			: base(credentials)
		{}
	}
}
