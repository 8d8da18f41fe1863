/*
 * Wraps a batch of notification messages copied into an internal list, together with a FromId
 * value and, when the third constructor is used, a cluster stamped onto every message.
 */
using System.Collections.Generic;

namespace Dravaza.WOTAssistant.Domain
{
    public class NotifyMessages
    {
        private readonly List<NotifyMessage> _messages = new List<NotifyMessage>();

        /// <summary>
        /// This constructor leaves FromId at 0.
        /// </summary>
        public NotifyMessages(IEnumerable<NotifyMessage> messages)
        {
            // A null sequence yields an empty batch instead of an exception.
            if (messages != null)
                _messages.AddRange(messages);
        }

        public NotifyMessages(IEnumerable<NotifyMessage> messages, long fromId)
        {
            if (messages != null)
                _messages.AddRange(messages);
            FromId = fromId;
        }
        public NotifyMessages(IEnumerable<NotifyMessage> messages, long fromId, DataServerClusterType cluster)
        {
            if (messages != null)
            {
                _messages.AddRange(messages);
                // Changes the passed-in message objects themselves, so any caller holding
                // references to them sees the new cluster.
                foreach (var notifyMessage in _messages)
                    notifyMessage.Cluster = cluster;
            }

            FromId = fromId;
        }
        public IEnumerable<NotifyMessage> Messages
        {
            get { return _messages; }
        }

        public long FromId { get; private set; }
    }
}
