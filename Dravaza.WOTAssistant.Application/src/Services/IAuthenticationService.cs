/*
 * Starts authentication from credentials and reports the outcome only through events, since
 * Authenticate returns nothing: a session on completion, the credentials on cancel, or error
 * arguments on failure.
 */
namespace Dravaza.WOTAssistant.Application.Services
{
    using System;

    using Dravaza.WOTAssistant.Domain.Authentication;

    public interface IAuthenticationService
    {
        event EventHandler<System.EventArgs<Session>> AuthenticationCompleted;

        event EventHandler<System.EventArgs<Credentials>> AuthenticationCanceled;

        event EventHandler<ServiceErrorEventArgs<Session>> AuthenticationFailed;

        void Authenticate(Credentials credentials);
    }
}
