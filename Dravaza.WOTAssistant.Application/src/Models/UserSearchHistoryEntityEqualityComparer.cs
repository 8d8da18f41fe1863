using Dravaza.WOTAssistant.Core.DataAccess;

namespace Dravaza.WOTAssistant.Application.Models
{
    /// <summary>
    /// Entries with the same key are the same record; full equality also needs the same flag and
    /// player.
    /// </summary>
    public class UserSearchHistoryEntityEqualityComparer : IEntityEqualityComparer<UserSearchHistoryEntity>
    {
        public bool Equals(UserSearchHistoryEntity x, UserSearchHistoryEntity y)
        {
            return EqualsByKey(x, y) &&
                   x.IsInFavourites == y.IsInFavourites &&
                   (x.Member == null ? y.Member == null : y.Member != null &&
                       x.Member.AccountId == y.Member.AccountId && x.Member.NickName == y.Member.NickName);
        }

        public int GetHashCode(UserSearchHistoryEntity obj)
        {
            return obj.Key == null ? 0 : obj.Key.GetHashCode();
        }

        public bool EqualsByKey(UserSearchHistoryEntity x, UserSearchHistoryEntity y)
        {
            return object.Equals(x.Key, y.Key);
        }
    }
}
