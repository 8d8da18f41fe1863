/*
 * Pairs a list of notification messages with an IsNotFinished flag.
 */
using System.Collections.Generic;

namespace Dravaza.WOTAssistant.Domain
{
    public class ShowNotifyMessageSession
    {
        public bool IsNotFinished { get; set;}
        public List<NotifyMessage> NotifyMessages { get; set; }
    }
}
