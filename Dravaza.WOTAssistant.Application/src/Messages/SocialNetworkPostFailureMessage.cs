/*
 * A FailureMessage recording a SocialNetworkType and a SocialNetworkPostFailureMessageType value,
 * both settable.
 */
using Tequila.Phone.Sharing;

namespace Dravaza.WOTAssistant.Application.Messages
{
    public class SocialNetworkPostFailureMessage : FailureMessage
    {
        public SocialNetworkType SocialNetwork { get; set; }

        public SocialNetworkPostFailureMessageType FailureMessage { get; set; }
    }
}
