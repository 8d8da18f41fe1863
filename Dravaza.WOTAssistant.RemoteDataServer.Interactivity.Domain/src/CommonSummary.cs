/*
 * Holds overall totals for wins, battles and experience. Each is a required long, so a missing key
 * fails deserialization instead of defaulting to zero.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class CommonSummary
    {
        [DataMember(Name = "wins", IsRequired = true)]
        public long Wins { get; set; }

        [DataMember(Name = "battles", IsRequired = true)]
        public long Battles { get; set; }

        [DataMember(Name = "exp", IsRequired = true)]
        public long Exp { get; set; }
    }
}
