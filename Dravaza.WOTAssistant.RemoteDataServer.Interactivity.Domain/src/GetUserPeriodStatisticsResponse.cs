/*
 * Carries an array of period statistics snapshots. Success requires an ok status and a non-null
 * array, so an empty array still counts as success.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class GetUserPeriodStatisticsResponse : Response
    {
        [DataMember(Name = "stats", IsRequired = false)]
        public UserPublicInfoPeriodStatistics[] Result { get; set; }

        public override bool Success
        {
            get { return base.Success && (Result != null); }
        }
    }
}
