// Stand-in for the Tequila library's own System.* namespaces: System.EventArgs<T>, the System.Caching
// cache (a lock-guarded dictionary) and the System.IO.IsolatedStorage.Extensions of the settings store.
using System.Collections.Generic;
using System.Linq;

namespace System
{
    public class EventArgs<T> : EventArgs
    {
        public T Data { get; set; }
    }
}

namespace System.Caching
{
    public interface ICache<TKey, TValue>
    {
        IEnumerable<KeyValuePair<TKey, TValue>> GetAll();

        /// <summary>Replaces the whole content.</summary>
        void Initialize(IEnumerable<KeyValuePair<TKey, TValue>> items);

        bool Contains(TKey key);

        bool TryGet(TKey key, out TValue value);

        /// <summary>Adds or replaces the value; false when it could not be stored.</summary>
        bool TryPut(TKey key, TValue value);

        void Clear();
    }

    public class InMemoryCache<TKey, TValue> : ICache<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _items = new Dictionary<TKey, TValue>();

        public IEnumerable<KeyValuePair<TKey, TValue>> GetAll()
        {
            lock (_items)
            {
                return _items.ToList();
            }
        }

        public void Initialize(IEnumerable<KeyValuePair<TKey, TValue>> items)
        {
            lock (_items)
            {
                _items.Clear();
                foreach (KeyValuePair<TKey, TValue> item in items)
                {
                    _items[item.Key] = item.Value;
                }
            }
        }

        public bool Contains(TKey key)
        {
            lock (_items)
            {
                return _items.ContainsKey(key);
            }
        }

        public bool TryGet(TKey key, out TValue value)
        {
            lock (_items)
            {
                return _items.TryGetValue(key, out value);
            }
        }

        public bool TryPut(TKey key, TValue value)
        {
            lock (_items)
            {
                _items[key] = value;
                return true;
            }
        }

        public void Clear()
        {
            lock (_items)
            {
                _items.Clear();
            }
        }
    }
}

namespace System.IO.IsolatedStorage.Extensions
{
    public static class IsolatedStorageSettingsExtensions
    {
        /// <summary>Adds or replaces the setting (the store writes it through).</summary>
        public static void SaveOrUpdateValue(this IsolatedStorageSettings settings, string key, object value)
        {
            settings[key] = value;
        }

        /// <summary>The setting, or default(T) when there is none.</summary>
        public static T GetValueIfExists<T>(this IsolatedStorageSettings settings, string key)
        {
            return settings.Contains(key) ? (T)settings[key] : default(T);
        }
    }
}
