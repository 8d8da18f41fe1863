/*
 * Defines the request hierarchy shared by data-server operations: the base carries the target
 * Cluster and counts a request as valid only when Cluster is nonzero. The session-based and
 * credentials-based branches check their argument in the constructor. They then derive Cluster
 * inside their protected setters, from the session's user credentials domain or from the
 * credentials' Domain. Each branch extends IsValid with its own checks, rerun on every read.
 */
using System;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data
{
	public abstract class SessionBasedOperationRequest : OperationRequest
	{
		private Session _session;
		/// <summary>
		/// Initialize request of DataServer operation
		/// </summary>
		/// <param name="session">Session value which required to dataserver operation</param>
		protected SessionBasedOperationRequest(Session session)
		{
			if(session == null)
			{
				throw new ArgumentNullException("session");
			}

			if (!session.IsValid)
			{
				throw new InvalidOperationException("session");
			}

			Session = session;
		}

		public override bool IsValid
		{
			get { return base.IsValid && (Session != null) && Session.IsValid; }
		}

		public Session Session
		{
			get { return _session; }
			protected set
			{
				_session = value;
				// A null session, or one without user credentials, sets Cluster to 0, so the base
				// IsValid check then fails.
				Cluster = value != null && value.UserCredentials != null ? value.UserCredentials.Domain : (DataServerClusterType)0;
			}
		}

		public string AccessToken
		{
			get { return Session.AccessToken; }
		}
	}

	public abstract class CredentialsBasedOperationRequest : OperationRequest
	{
		private Credentials _credentials;

		protected CredentialsBasedOperationRequest(Credentials credentials)
		{
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}

			Credentials = credentials;
		}

		public override bool IsValid
		{
			get { return base.IsValid && (Credentials != null) && Credentials.IsValid; }
		}

		public Credentials Credentials
		{
			get { return _credentials; }
			protected set
			{
				_credentials = value;
				Cluster = value != null ? value.Domain : (DataServerClusterType)0;
			}
		}
	}

	public class OperationRequest
	{
		protected OperationRequest()
		{ 
			
		}

		public OperationRequest(DataServerClusterType clusterType)
		{
			Cluster = clusterType;
		}

		/// <summary>
		/// Gets the active data server cluster.
		/// </summary>
		/// <value>The active data server cluster.</value>
		public DataServerClusterType Cluster { get; protected set; }

		public virtual bool IsValid
		{
			// Cluster 0 means no cluster; the protected constructor leaves it there, so a request
			// stays invalid until a constructor or setter assigns one.
			get { return Cluster != 0; }
		}
	}
}
