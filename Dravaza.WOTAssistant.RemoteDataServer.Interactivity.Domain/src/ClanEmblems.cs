/*
 * Holds three emblem image addresses in small, medium and large sizes. Each is optional and stays
 * null when its key is missing.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class ClanEmblems
    {
        [DataMember(Name = "small")]
        public string SmallEmblemUrl { get; set; }

        [DataMember(Name = "medium")]
        public string MediumEmblemUrl { get; set; }

        [DataMember(Name = "large")]
        public string LargeEmblemUrl { get; set; }
    }
}
