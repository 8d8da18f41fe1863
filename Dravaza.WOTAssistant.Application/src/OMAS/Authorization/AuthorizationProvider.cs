namespace Dravaza.WOTAssistant.OMAS.Authorization
{
    using Dravaza.WOTAssistant.Application.Infrastructure;
    using Dravaza.WOTAssistant.Domain.Authentication;

    /// <summary>
    /// Keeps the signed-in session in memory; the storage handler carries it over a suspension.
    /// </summary>
    public class AuthorizationProvider : IAuthorizationProvider
    {
        public bool IsAuthorized
        {
            get { return Current != null && Current.IsValid; }
        }

        public Session Current { get; set; }

        public void SignIn(Session session)
        {
            Current = session;
        }

        /// <summary>
        /// The closed session is dropped, so nothing of it is saved on the next deactivation.
        /// </summary>
        public void SignOut()
        {
            if (Current != null)
            {
                Current.Close();
            }

            Current = null;
        }

        public SessionDetails GetCurrentUserPublicInfo()
        {
            return Current == null ? null : Current.Details;
        }
    }
}
