using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Models
{
    /// <summary>
    /// A player the signed-in owner searched for, either kept as a favourite or only remembered.
    /// </summary>
    public class UserSearchHistoryEntity
    {
        public UserSearchHistoryKey Key { get; set; }

        public bool IsInFavourites { get; set; }

        public Member Member { get; set; }
    }
}
