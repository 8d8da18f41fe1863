/*
 * Ties credentials, an access token and account details into one session that is usable only when
 * all three parts are present and valid.
 */
namespace Dravaza.WOTAssistant.Domain.Authentication
{
    public sealed class Session
    {
        public Credentials UserCredentials { get; set; }
        public string AccessToken { get; set; }
        public SessionDetails Details { get; set; }
        public bool IsValid
        {
            get
            {
                return Details != null &&
                       Details.IsValid &&
                       UserCredentials != null &&
                       UserCredentials.IsValid &&
                       !string.IsNullOrEmpty(AccessToken);
            }
        }

        /// <summary>
        /// Clears all three references, so IsValid is false afterwards.
        /// </summary>
        public void Close()
        {
            UserCredentials = null;
            AccessToken = null;
            Details = null;
        }
    }
}
