/*
 * Supplies the phone-state key and the list-to-dictionary conversion that the cache base uses to
 * persist private account info, keying each restored entry by its AccountId.
 */
using System.Caching;
using System.Linq;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles the storage of the <see cref="PrivateAccountInfo"/> cache.
    /// </summary>
    public sealed class UserPrivateAccountInfoCacheStorageHandler : InMemoryCacheStorageHandler<PrivateAccountInfo>
    {
        public UserPrivateAccountInfoCacheStorageHandler(IPhoneService phoneService) : base(phoneService)
        {
        }

        protected override string CacheKey
        {
            get { return "UserPrivateAccountInfoCache"; }
        }

        protected override System.Collections.Generic.Dictionary<long, PrivateAccountInfo> ToDictionary(System.Collections.Generic.List<PrivateAccountInfo> data)
        {
            // Entries are keyed by AccountId; a stored list with two items sharing the same id
            // makes ToDictionary throw ArgumentException.
            return data.ToDictionary(e => e.AccountId, e => e);
        }
    }
}
