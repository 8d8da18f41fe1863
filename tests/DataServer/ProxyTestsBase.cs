/*
 * Serves as the base of the data server tests. Each test class instance gets its own
 * RemoteDataServerProxy, which is told the network is always up, and the fixture's server address
 * for building expected links. Requests go out through the proxy's Async methods, and answers come
 * back as events that a Completion gathers so the test can block on them. LogIn chains OpenSession
 * and Authenticate into a ready Session.
 */
using System;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using Dravaza.WOTAssistant.Core.Diagnostics;
using Dravaza.WOTAssistant.Domain;
using Dravaza.WOTAssistant.Domain.Authentication;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity;
using Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Data;
using Xunit;

namespace WOTAssistant.Tests.DataServer
{
    /// <summary>
    /// Drives a RemoteDataServerProxy, through IDataServer, against the stand-in.
    /// </summary>
    public abstract class ProxyTestsBase
    {
        /// <summary>
        /// The network manager never throws and always reports a connection, so the proxy's network
        /// checks never stop a request.
        /// </summary>
        protected readonly IDataServer Proxy = new RemoteDataServerProxy(null, new ConnectedNetwork());

        protected ProxyTestsBase(DataServerFixture fixture)
        {
            Url = fixture.Url;
        }

        protected string Url { get; private set; }

        protected static Credentials Credentials(DataServerClusterType cluster, string login, string password)
        {
            return new Credentials { Domain = cluster, UserName = login, Password = password };
        }

        /// <summary>
        /// Opens a session and gives its token as the app sends it on: the SHA-1 hash in lowercase hex.
        /// </summary>
        protected string OpenSession(Credentials credentials)
        {
            var opened = new Completion<OpenSessionRequest, OperationResponse<string>>();
            Proxy.OpenSessionCompleted += opened.Handle;
            Proxy.OpenSessionAsync(new OpenSessionRequest(credentials));
            // The raw token is never passed on; only its hash goes to Authenticate and into the
            // session.
            return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(opened.Wait().Data)));
        }

        protected OperationResponse<SessionDetails> Authenticate(Credentials credentials, string token)
        {
            var authenticated = new Completion<AuthenticateUserRequest, OperationResponse<SessionDetails>>();
            Proxy.AuthenticateUserCompleted += authenticated.Handle;
            Proxy.AuthenticateUserAsync(new AuthenticateUserRequest(credentials, token));
            return authenticated.Wait();
        }

        protected Session LogIn(DataServerClusterType cluster, string login, string password)
        {
            var credentials = Credentials(cluster, login, password);
            var token = OpenSession(credentials);
            // If authentication fails, Details is whatever Data the error answer holds, which is
            // why tests that expect a refusal call Authenticate directly.
            return new Session { UserCredentials = credentials, AccessToken = token, Details = Authenticate(credentials, token).Data };
        }

        /// <summary>
        /// Collects the completion events of one kind; Wait gives the next one's response.
        /// </summary>
        protected class Completion<TRequest, TResponse>
            where TRequest : OperationRequest
            where TResponse : OperationResponse
        {
            /// <summary>
            /// A thread-safe queue is used because the event may be raised on another thread than
            /// the one that waits.
            /// </summary>
            private readonly BlockingCollection<AsyncOperationCompletedEventArgs<TRequest, TResponse>> _raised = new BlockingCollection<AsyncOperationCompletedEventArgs<TRequest, TResponse>>();

            public void Handle(object sender, AsyncOperationCompletedEventArgs<TRequest, TResponse> e)
            {
                _raised.Add(e);
            }

            public TResponse Wait()
            {
                AsyncOperationCompletedEventArgs<TRequest, TResponse> e;
                // The test fails if no event comes within ten seconds or if the event carries an
                // exception; an error that the server reports inside the response is returned as
                // it is.
                Assert.True(_raised.TryTake(out e, TimeSpan.FromSeconds(10)), "no completion event");
                Assert.Null(e.Error);
                return e.Response;
            }
        }

        private class ConnectedNetwork : INetworkManager
        {
            public void ValidateNetworkState(bool raiseException = true)
            {
            }

            public bool IsNetworkConnected
            {
                get { return true; }
            }
        }
    }
}
