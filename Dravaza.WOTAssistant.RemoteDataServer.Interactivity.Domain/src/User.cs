/*
 * Holds one user entry: creation time, URL, clan summary, overall totals, account id and name.
 * Every member except the clan is required, so a user without a clan deserializes with
 * UrlClanDetailsData set to null.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class User
    {
        [DataMember(Name = "created_at", IsRequired = true)]
        public double CreatedAt { get; set; }

        [DataMember(Name = "url", IsRequired = true)]
        public string Url { get; set; }

        [DataMember(Name = "clan", IsRequired = false)]
        public UrlClanDetails UrlClanDetailsData { get; set; }

        [DataMember(Name = "stats", IsRequired = true)]
        public CommonSummary CommonSummaryData { get; set; }

        [DataMember(Name = "id", IsRequired = true)]
        public long AccountId { get; set; }

        [DataMember(Name = "name", IsRequired = true)]
        public string NickName { get; set; }
    }
}
