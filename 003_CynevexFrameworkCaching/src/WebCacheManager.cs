/*
 * Implements the cache contract over the process-wide ASP.NET cache, taken from HttpRuntime.Cache
 * in the constructor, so every instance shares one store. The sliding, absolute and key-value Add
 * overloads store items as NotRemovable with no dependency or callback. The dictionary overload
 * instead reads all five Cache.Add settings from a dictionary that CreateParameters builds under
 * the same keys. Writes through Add keep an existing entry, while writes through the indexer
 * replace it.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;

namespace Cynevex.Framework.Caching
{
    public class WebCacheManager : ICacheManager
    {
        #region Constants

        /// <summary>
        /// These dictionary keys are shared by CreateParameters and the dictionary Add overload, so
        /// renaming one changes both sides together.
        /// </summary>
        private const string _cacheDependency = "CacheDependency";
        private const string _absoluteExpiration = "AbsoluteExpiration";
        private const string _slidingExpiration = "SlidingExpiration";
        private const string _cacheItemPriority = "CacheItemPriority";
        private const string _cacheItemRemovedCallback = "CacheItemRemovedCallback";

        #endregion

        #region Data members

        private Cache _cache;

        #endregion

        #region Constructor

        public WebCacheManager()
        {
            _cache = HttpRuntime.Cache;
        }

        #endregion

        /// <summary>
        /// Packs all five Cache.Add settings into a dictionary. Every key must be present, because
        /// the dictionary Add overload indexes and casts each one without checking.
        /// </summary>
        public static IDictionary<string, object> CreateParameters(CacheDependency cacheDependency, System.DateTime absoluteExpiration, System.TimeSpan slidingExpiration, CacheItemPriority cacheItemPriority, CacheItemRemovedCallback cacheItemRemovedCallback)
        {
            var dict = new Dictionary<string, object>(5);
            dict.Add(_cacheDependency, cacheDependency);
            dict.Add(_absoluteExpiration, absoluteExpiration);
            dict.Add(_slidingExpiration, slidingExpiration);
            dict.Add(_cacheItemPriority, cacheItemPriority);
            dict.Add(_cacheItemRemovedCallback, cacheItemRemovedCallback);
            return dict;
        }

        #region ICacheManager Members

        public void Add(string key, object value, IDictionary<string, object> implementationSpecificParameters)
        {
            if (implementationSpecificParameters == null)
                throw new System.ArgumentNullException("implementationSpecificParameters");

            // A missing key throws KeyNotFoundException, and a null under the TimeSpan or DateTime
            // keys fails when unboxed. Null is accepted for the dependency and the callback.
            var cacheDependency = (CacheDependency)implementationSpecificParameters[_cacheDependency];
            var cacheItemPriority = (CacheItemPriority)implementationSpecificParameters[_cacheItemPriority];
            var cacheItemRemovedCallback = (CacheItemRemovedCallback)implementationSpecificParameters[_cacheItemRemovedCallback];
            var slidingExpiration = (System.TimeSpan)implementationSpecificParameters[_slidingExpiration];
            var absoluteExpiration = (System.DateTime)implementationSpecificParameters[_absoluteExpiration];

            // Cache.Add leaves an item already stored under the same key in place rather than
            // replacing it.
            _cache.Add(key, value, cacheDependency, absoluteExpiration, slidingExpiration, cacheItemPriority, cacheItemRemovedCallback);
        }

        public void Add(string key, object value, System.TimeSpan slidingExpiration)
        {
            _cache.Add(key, value, null, Cache.NoAbsoluteExpiration, slidingExpiration, CacheItemPriority.NotRemovable, null);
        }

        public void Add(string key, object value, System.DateTime absoluteExpiration)
        {
            _cache.Add(key, value, null, absoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, null);
        }

        public void Add(string key, object value)
        {
            // Cache.NoSlidingExpiration is a zero TimeSpan, so the item gets neither sliding nor
            // absolute expiry. With NotRemovable priority it stays until it is removed or flushed.
            Add(key, value, Cache.NoSlidingExpiration);
        }

        public bool Contains(string key)
        {
            // Get returns null both for a key never added and for an expired item, so both report
            // false.
            return _cache.Get(key) != null;
        }

        public long Count
        {
            get { return _cache.Count; }
        }

        public void Flush()
        {
            // Keys are copied into a list first, so removal starts only after the enumeration of
            // the cache has finished. Items added after the copy survive the flush.
            var keys = new List<string>(_cache.Count);
            System.Collections.IDictionaryEnumerator keyenumerator = _cache.GetEnumerator();
            while (keyenumerator.MoveNext())
                keys.Add((string)keyenumerator.Key);
            foreach (var key in keys)
                _cache.Remove(key);
        }

        public object GetData(string key)
        {
            // Returns null when the key is absent or the item has expired.
            return _cache[key];
        }

        public void Remove(string key)
        {
            _cache.Remove(key);
        }

        public object this[string key]
        {
            get { return GetData(key); }
            // Setting goes through Insert, so assigning to a key that is already cached replaces
            // its value.
            set { _cache.Insert(key, value, null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration, CacheItemPriority.NotRemovable, null); }
        }

        #endregion
    }
}
