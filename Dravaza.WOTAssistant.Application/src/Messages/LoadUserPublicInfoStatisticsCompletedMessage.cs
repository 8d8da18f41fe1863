/*
 * A SuccessMessage holding an IUserPublicInfoStatistics. AccountId has no storage of its own and
 * reads through to Statistics on every access, so replacing Statistics changes it.
 */
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Messages
{
    public class LoadUserPublicInfoStatisticsCompletedMessage : SuccessMessage
    {
        /// <summary>
        /// Returns -1 when no statistics have been loaded.
        /// </summary>
        public long AccountId
        {
            get
            {
                if (Statistics == null)
                    return -1;

                return Statistics.AccountId;
            }
        }

        public IUserPublicInfoStatistics Statistics { get; set; }
    }
}
