/*
 * Adds an access token to credentials-based requests; after the base has checked the credentials,
 * a null or empty token is rejected with ArgumentNullException.
 */
using System;
using Dravaza.WOTAssistant.Domain.Authentication;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	public abstract class TokenCredentialsBasedOperationRequest : CredentialsBasedOperationRequest
	{
		protected TokenCredentialsBasedOperationRequest(Credentials credentials, string accessToken)
			: base(credentials)
		{
			if (string.IsNullOrEmpty(accessToken))
			{
				throw new ArgumentNullException("accessToken");
			}

			AccessToken = accessToken;
		}

		public string AccessToken { get; protected set; }

		public override bool IsValid
		{
			// True only when the cluster and credentials checks pass and the token is still
			// non-empty.
			get { return base.IsValid && !string.IsNullOrEmpty(AccessToken); }
		}
	}
}
