using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Models
{
    /// <summary>
    /// Identifies a history entry by the player, the cluster and the owner; two keys with the same
    /// values are equal.
    /// </summary>
    public class UserSearchHistoryKey
    {
        public long AccountId { get; set; }

        public long OwnerAccountId { get; set; }

        public DataServerClusterType ClusterType { get; set; }

        public override bool Equals(object obj)
        {
            var other = obj as UserSearchHistoryKey;
            return other != null &&
                   other.AccountId == AccountId &&
                   other.OwnerAccountId == OwnerAccountId &&
                   other.ClusterType == ClusterType;
        }

        public override int GetHashCode()
        {
            return AccountId.GetHashCode() ^ OwnerAccountId.GetHashCode() ^ ClusterType.GetHashCode();
        }
    }
}
