/*
 * Holds a user's sign-in details, the target server cluster and the remember choice.
 */
namespace Dravaza.WOTAssistant.Domain.Authentication
{
    public class Credentials
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public DataServerClusterType Domain { get; set; }

        public bool ShouldRemember { get; set; }

        public bool IsValid
        {
            // Both name and password must be non-empty; the cluster value is not checked.
            get { return !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password); }
        }
    }
}
