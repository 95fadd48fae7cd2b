/*
 * Puts IMemoryCache lookups in front of ICacheableSource objects. On a miss the source loads the
 * object and the expiry is set from the loaded value; on a hit the cached object comes back
 * without calling the source. The keyed overload builds its cache key from a prefix and the key's
 * string form.
 */
using Microsoft.Extensions.Caching.Memory;

namespace TALMEVIO.PersonalPrint.Service.Cache;

public static class CacheableSourceExtensions
{
    public static async Task<TCacheObject> RetrieveCacheableObjectAsync<TCacheObject>(this ICacheableSource<TCacheObject> source,
        IMemoryCache cache)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(cache);

        // An empty cache key is rejected with ArgumentException before the cache is touched.
        if (string.IsNullOrEmpty(source.CacheKey))
        {
            throw new ArgumentException("Cache source does not specify a cache key prefix");
        }

        // GetOrCreateAsync does not lock per key, so concurrent misses on the same key may each
        // call RetrieveObjectAsync.
        var result = await cache.GetOrCreateAsync(source.CacheKey, async entry =>
        {
            var objToCache = await source.RetrieveObjectAsync();
            // The expiry is set after loading because GetCacheTime receives the loaded object, so
            // the lifetime can differ per value.
            entry.AbsoluteExpirationRelativeToNow = source.GetCacheTime(objToCache);
            return objToCache;
        });

        return result;
    }

    public static async Task<TCacheObject> RetrieveCacheableObjectAsync<TKey, TCacheObject>(this ICacheableSource<TKey, TCacheObject> source,
        IMemoryCache cache, TKey key)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(cache);

        // A null key gives a null string, which the check below rejects with
        // InvalidOperationException.
        var keyString = key?.ToString();

        if (string.IsNullOrEmpty(source.CacheKeyPrefix))
        {
            throw new InvalidOperationException("Cache source does not specify a cache key prefix");
        }

        if (string.IsNullOrEmpty(keyString))
        {
            throw new InvalidOperationException("Invalid cache key string: " + keyString);
        }

        // Example: prefix "printers" and key 42 give the cache key "printers:42".
        var fullCacheKey = source.CacheKeyPrefix + ":" + keyString;

        var result = await cache.GetOrCreateAsync(fullCacheKey, async entry =>
        {
            var objToCache = await source.RetrieveObjectAsync(key);
            entry.AbsoluteExpirationRelativeToNow = source.GetCacheTime(key, objToCache);
            return objToCache;
        });

        return result;
    }
}
