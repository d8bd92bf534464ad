/*
 * Defines a key-to-object cache contract. Its four Add overloads differ only in how expiry is
 * given, and it also offers lookup, a presence check, removal, an item count, clearing everything
 * and an indexer that both gets and sets.
 */
using System.Collections.Generic;
namespace Cynevex.Framework.Caching
{
    public interface ICacheManager
    {
        void Add(string key, object value, IDictionary<string, object> implementationSpecificParameters);
        void Add(string key, object value, System.TimeSpan slidingExpiration);
        void Add(string key, object value, System.DateTime absoluteExpiration);
        void Add(string key, object value);

        bool Contains(string key);

        long Count { get; }

        void Flush();

        object GetData(string key);

        void Remove(string key);

        object this[string key] { get; set; }
    }
}
