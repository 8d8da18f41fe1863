/*
 * Provides the phone-state key and the conversion the cache base needs to save and restore public
 * user info, rebuilding the cache keys from each entry's AccountId.
 */
using System.Caching;
using System.Linq;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles the storage of the <see cref="UserPublicInfo"/> cache.
    /// </summary>
    public sealed class UserPublicInfoCacheStorageHandler : InMemoryCacheStorageHandler<UserPublicInfo>
    {
        public UserPublicInfoCacheStorageHandler(IPhoneService phoneService)
            : base(phoneService)
        {
        }

        protected override string CacheKey
        {
            get { return "UserPublicInfoCache"; }
        }

        protected override System.Collections.Generic.Dictionary<long, UserPublicInfo> ToDictionary(System.Collections.Generic.List<UserPublicInfo> data)
        {
            // Each entry is keyed by its AccountId; duplicate ids in the restored list make
            // ToDictionary throw ArgumentException.
            return data.ToDictionary(e => e.AccountId, e => e);
        }
    }
}
