/*
 * A SuccessMessage that records only which SocialNetworkType it concerns.
 */
using Tequila.Phone.Sharing;

namespace Dravaza.WOTAssistant.Application.Messages
{
    public class SocialNetworkPostSuccessMessage : SuccessMessage
    {
        public SocialNetworkType SocialNetwork { get; set; }
    }
}
