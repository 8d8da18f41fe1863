/*
 * Keeps an in-memory cache keyed by long across app deactivation by copying its values into phone
 * state. Save stores a list of the values under the subclass's CacheKey, which is also the storage
 * id; Restore reads that list back and lets the subclass rebuild the keys through ToDictionary
 * before calling Initialize.
 */
using System.Caching;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Microsoft.Phone.Shell;

namespace Dravaza.WOTAssistant.Application.Storages
{
    /// <summary>
    /// Handles storage of the <see cref="InMemoryCache{TKey,TValue}"/>.
    /// </summary>
    /// <typeparam name="T">Type of cache object.</typeparam>
    public abstract class InMemoryCacheStorageHandler<T> : StorageHandler<InMemoryCache<long, T>>
        where T : class
    {
        private readonly IPhoneService _phoneService;

        protected abstract string CacheKey { get; }

        protected InMemoryCacheStorageHandler(IPhoneService phoneService)
        {
            _phoneService = phoneService;
        }

        public override void Configure()
        {
            Id(x => CacheKey);
        }

        public override void Save(InMemoryCache<long, T> instance, StorageMode mode)
        {
            // Only the values are saved, so each subclass must be able to derive an entry's key
            // from the value itself when restoring.
            var data = instance.GetAll().Select(e => e.Value).ToList();
            _phoneService.State[CacheKey] = new List<T>(data);
        }

        protected abstract Dictionary<long,T> ToDictionary(List<T> data);

        public override void Restore(InMemoryCache<long, T> instance, StorageMode mode)
        {
            // A fresh launch leaves the cache empty even if old state exists, and a stored object
            // that is not a List<T> is skipped.
            if (_phoneService.StartupMode == StartupMode.Launch)
                return;
            if (!_phoneService.State.ContainsKey(CacheKey))
                return;
            var cacheData = _phoneService.State[CacheKey] as List<T>;
            if (cacheData != null)
            {
                instance.Initialize(ToDictionary(cacheData));
            }
        }
    }
}
