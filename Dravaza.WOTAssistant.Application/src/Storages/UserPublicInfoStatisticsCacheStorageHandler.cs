/*
 * Gives the cache base its phone-state key and list-to-dictionary conversion for public user
 * statistics, so the saved list of values can be turned back into a cache keyed by AccountId.
 */
using System.Caching;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Dravaza.WOTAssistant.Domain;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles the storage of the <see cref="UserPublicInfoStatistics"/> cache.
    /// </summary>
    public sealed class UserPublicInfoStatisticsCacheStorageHandler : InMemoryCacheStorageHandler<UserPublicInfoStatistics>
    {
        public UserPublicInfoStatisticsCacheStorageHandler(IPhoneService phoneService)
            : base(phoneService)
        {
        }

        protected override string CacheKey
        {
            get { return "UserPublicInfoStatisticsCache"; }
        }

        protected override Dictionary<long, UserPublicInfoStatistics> ToDictionary(List<UserPublicInfoStatistics> data)
        {
            // Keys come from each item's AccountId; if the saved list held two items with the same
            // id, ToDictionary would throw ArgumentException.
            return data.ToDictionary(e => e.AccountId, e => e);
        }
    }
}
