/*
 * Carries a single news item. Success ignores Status entirely and is true whenever Result was
 * deserialized, even when the status is not ok.
 */
using System.Runtime.Serialization;
using Dravaza.WOTAssistant.Domain.Rss;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class NewsItemResponse : Response
    {
        [DataMember(Name = "result", IsRequired = false)]
        public NewsItem Result { get; set; }

        public override bool Success
        {
            get { return (Result != null); }
        }
    }
}
