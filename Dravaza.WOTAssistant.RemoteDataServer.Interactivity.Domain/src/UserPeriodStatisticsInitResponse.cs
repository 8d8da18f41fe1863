/*
 * Carries authenticated user data in a reply. Success requires the inherited ok-status check to
 * pass and Info to be non-null.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class UserPeriodStatisticsInitResponse : Response
    {
        [DataMember(Name = "info", IsRequired = false)]
        public AuthenticatedUserData Info { get; set; }

        public override bool Success
        {
            get
            {
                return (base.Success && Info != null);
            }
        }
    }
}
