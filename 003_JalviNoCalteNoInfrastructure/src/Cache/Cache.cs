/*
 * Wraps the process-wide MemoryCache.Default, so every Cache instance shares one store. Add
 * overloads keep an existing entry and return its value, or null when the key was new, while
 * Insert overloads overwrite; the overloads without a time argument never expire.
 */
using System;
using System.Collections;
using System.Linq;
using System.Runtime.Caching;

namespace JalviNo.CalteNo.Infrastructure.Cache
{
    /// <summary>
    /// 进程内缓存（MemoryCache.Default）
    /// </summary>
    public class Cache : ICache
    {
        private static MemoryCache Store { get { return MemoryCache.Default; } }

        /// <summary>
        /// GetCount returns a long, and the cast assumes the count fits in an int.
        /// </summary>
        public int Count { get { return (int)Store.GetCount(); } }

        public object this[string key] { get { return Get(key); } set { Insert(key, value); } }

        public object Get(string key)
        {
            return Store.Get(key);
        }

        public void GetByAction(Action<IDictionaryEnumerator> action)
        {
            // The action gets an enumerator over a dictionary copied at call time, so later cache
            // changes do not affect what it sees.
            action(Store.ToDictionary(e => e.Key, e => e.Value).GetEnumerator());
        }

        public object Add(string key, object value)
        {
            return Store.AddOrGetExisting(key, value, ObjectCache.InfiniteAbsoluteExpiration);
        }

        public object Add(string key, object value, DateTime absoluteExpiration)
        {
            return Store.AddOrGetExisting(key, value, absoluteExpiration);
        }

        public object Add(string key, object value, TimeSpan slidingExpiration)
        {
            return Store.AddOrGetExisting(key, value, new CacheItemPolicy { SlidingExpiration = slidingExpiration });
        }

        public void Insert(string key, object value)
        {
            Store.Set(key, value, ObjectCache.InfiniteAbsoluteExpiration);
        }

        public void Insert(string key, object value, DateTime absoluteExpiration)
        {
            Store.Set(key, value, absoluteExpiration);
        }

        public void Insert(string key, object value, TimeSpan slidingExpiration)
        {
            Store.Set(key, value, new CacheItemPolicy { SlidingExpiration = slidingExpiration });
        }

        public object Remove(string key)
        {
            return Store.Remove(key);
        }

        public void ClearCache(string prefix)
        {
            // ToList snapshots the matching keys before any removal, so the cache is not changed
            // while its keys are being enumerated.
            foreach (string key in Store.Select(e => e.Key).Where(k => k.StartsWith(prefix)).ToList())
            {
                Store.Remove(key);
            }
        }

        public void ClearAllCache()
        {
            // Every key starts with the empty string, so this removes all entries.
            ClearCache(string.Empty);
        }
    }
}
