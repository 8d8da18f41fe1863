/*
 * Holds user search results: the starting offset, the filtered match count and the array of users.
 * All three members are required by the contract.
 */
using System.Runtime.Serialization;

namespace Dravaza.WOTAssistant.RemoteDataServer.Interactivity.Domain
{
    [DataContract]
    public class UsersSearchResult
    {
        [DataMember(Name = "offset", IsRequired = true)]
        public long Offset { get; set; }

        [DataMember(Name = "filtered_count", IsRequired = true)]
        public long FilteredCount { get; set; }

        [DataMember(Name = "items", IsRequired = true)] 
        public User[] ItemsData { get; set; }
    }
}
