/*
 * Holds one server notification. The message text is required, while the title and the action
 * button's caption and URI are optional and stay null when absent, so callers must handle a
 * message with no button.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class ServerNotifyMessage
    {
        [DataMember(Name = "message", IsRequired = true)]
        public string Message { get; set; }

        [DataMember(Name = "title", IsRequired = false)]
        public string Title { get; set; }

        [DataMember(Name = "action_button_title", IsRequired = false)]
        public string ActionButtonTitle { get; set; }

        [DataMember(Name = "action_button_uri", IsRequired = false)]
        public string ActionButtonUri { get; set; }
    }
}
