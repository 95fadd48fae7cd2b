/*
 * Sources for cached objects, either single or keyed by TKey under a key prefix. Each retrieves an
 * object that may be null and picks its cache lifetime from it.
 */
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Cache;

public interface ICacheableSource<TCacheObject>
{
    string CacheKey { get; }

    Task<TCacheObject?> RetrieveObjectAsync();
    TimeSpan GetCacheTime(TCacheObject? cacheObject);
}

public interface ICacheableSource<in TKey, TCacheObject>
{
    string CacheKeyPrefix { get; }

    Task<TCacheObject?> RetrieveObjectAsync(TKey key);
    TimeSpan GetCacheTime(TKey key, TCacheObject? cacheObject);
}
