/*
 * Carries a sequence of news items plus a currentId value, which is 0 when its key is absent.
 * Success checks only that Result is non-null, so Status is not consulted and an empty sequence
 * still counts as success.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Dravaza.WOTAssistant.Domain.Rss;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class NewsResponse : Response
    {
        [DataMember(Name = "result", IsRequired = false)]
        public IEnumerable<NewsItem> Result { get; set; }

        [DataMember(Name = "currentId", IsRequired = false)]
        public int CurrentId { get; set; }

        public override bool Success
        {
            get { return (Result != null); }
        }
    }
}
