/*
 * Describes a clan. Id, name and abbreviation are required, while the emblem URLs and color are
 * optional and stay null when absent.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class ClanDetails
    {
        [DataMember(Name = "emblems_urls", IsRequired = false)]
        public ClanEmblems EmblemsData { get; set; }

        [DataMember(Name = "id", IsRequired = true)]
        public long Id { get; set; }

        [DataMember(Name = "name", IsRequired = true)]
        public string Name { get; set; }

        [DataMember(Name = "abbreviation", IsRequired = true)]
        public string Abbreviation { get; set; }

        /// <summary>
        /// The color is kept as a raw string and no format is parsed here.
        /// </summary>
        [DataMember(Name = "color")]
        public string Color { get; set; }
    }
}
