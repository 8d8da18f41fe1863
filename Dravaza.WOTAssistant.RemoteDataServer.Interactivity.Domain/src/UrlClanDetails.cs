/*
 * Holds the clan summary embedded in a user record, with the serialized "tag" key filling
 * Abbreviation. No member is marked required, so missing keys leave defaults of 0 or null.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class UrlClanDetails
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "tag")]
        public string Abbreviation { get; set; }

        [DataMember(Name = "url", IsRequired = false)]
        public string Url { get; set; }
    }
}
