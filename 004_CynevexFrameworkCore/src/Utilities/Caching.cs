/*
 * Wraps one process-wide cache manager behind static methods, creating it by reflection on first
 * use from the type name in FrameworkSettings.CacheImplementationType. Every add first removes any
 * entry under the same key, so each add replaces the entry. Every method except Count runs under
 * one shared lock, so a check followed by an action is never interleaved with another caller's.
 */
namespace Cynevex.Framework.Core.Utilities
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using Cynevex.Framework.Caching;

    #endregion Using Directives

    public sealed class Caching
    {
        #region Constants and Fields

        /// <summary>
        /// Created on the first read of Cache and reused after that; if creation yields null, the
        /// field stays null and each later read tries again.
        /// </summary>
        private static ICacheManager _instance;
        /// <summary>
        /// A single lock for the whole class; it only orders calls that go through these static
        /// methods.
        /// </summary>
        private static object _lockObject = new object();

        #endregion Constants and Fields

        #region Constructors and Destructors

        private Caching() 
        { 
        }

        #endregion Constructors and Destructors

        #region Properties

        private static ICacheManager Cache
        {
            get
            {
                if (_instance == null)
                {
                    // Type.GetType returns null for a name it cannot resolve, which makes
                    // Activator.CreateInstance throw; a created object that does not implement
                    // ICacheManager becomes null through the as cast.
                    _instance = CacheFactory.GetCacheManager();
                }

                return _instance;
            }
        }

        #endregion Properties

        #region Public Methods


        public static void AddItem<T>(string key, object value,IDictionary<string,object> implementationSpecificParameters)
        {
            // Remove and Add share one lock so that two callers replacing the same key cannot both
            // pass the Contains check and add twice.
            lock (_lockObject)
            {
                if (Cache.Contains(key))
                {
                   Cache.Remove(key);
                }
                Cache.Add(key, value, implementationSpecificParameters);
            }
        }
        public static void AddItem<T>(string key, T value, TimeSpan slidingExpiration)
        {
            lock (_lockObject)
            {
                if (Cache.Contains(key))
                {
                    Cache.Remove(key);
                }
                Cache.Add(key, value, slidingExpiration);
            }
        }

        public static void AddItem<T>(string key, T value, DateTime absoluteExpiration)
        {
            lock (_lockObject)
            {
                if (Cache.Contains(key))
                {
                    Cache.Remove(key);
                }
                Cache.Add(key, value, absoluteExpiration);
            }
        }

        public static void AddItem<T>(string key, T value)
        {
            lock (_lockObject)
            {
                if (Cache.Contains(key))
                {
                    Cache.Remove(key);
                }
                Cache.Add(key, value);
            }
        }

        public static T GetItem<T>(string key)
        {
            lock (_lockObject)
            {
                // Contains and the indexer run in the same lock. A missing key yields default(T),
                // so GetItem<int> returns 0 both for an absent key and for a stored 0. A stored
                // value of another type throws InvalidCastException.
                if (Cache.Contains(key))
                {
                    return (T)Cache[key];
                }

                return default(T);
            }
        }

        public static void Flush()
        {
            lock (_lockObject)
            {
                Cache.Flush();
            }
        }

        public static void RemoveItem(string key)
        {
            lock (_lockObject)
            {
                Cache.Remove(key);
            }
        }

        #endregion Public Methods

        public static long Count
        {
            get
            {
                return Cache.Count;
            }
        }

        private  class CacheFactory
        {
            #region Constructors and Destructors

            private CacheFactory()
            {
            }

            #endregion Constructors and Destructors

            #region Public Methods

            public static ICacheManager GetCacheManager()
            {
                return Activator.CreateInstance(Type.GetType(FrameworkSettings.CacheImplementationType)) as ICacheManager;
            }

            #endregion Public Methods
        }
    }
}
