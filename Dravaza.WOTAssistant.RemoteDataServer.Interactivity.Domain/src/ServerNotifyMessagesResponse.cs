using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    /// <summary>
    /// Keeps the base Success, so status "ok" counts as success even when Messages is null.
    /// </summary>
    [DataContract]
    public class ServerNotifyMessagesResponse : Response
    {
        /// <summary>
        /// List of messages from the Server
        /// </summary>
        [DataMember(Name = "messages", IsRequired = false)]
        public ServerNotifyMessage[] Messages { get; set; }

        /// <summary>
        /// Identifier of the last message in the Server 
        /// </summary>
        [DataMember(Name = "last_id", IsRequired = false)]
        public int LastId { get; set; }
    }
}
