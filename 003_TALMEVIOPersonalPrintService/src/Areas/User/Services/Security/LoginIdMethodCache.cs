/*
 * Wraps a login id method and memoizes its result in the shared memory cache per method type and
 * config. Entries last for CacheDuration, read from the same config and one hour by default.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.Extensions.Caching.Memory;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public class LoginIdMethodCache<TMethod> : ILoginIdMethod where TMethod : class, ILoginIdMethod
{
    private readonly string _cacheKey;
    private TMethod _method;
    private IMemoryCache _memoryCache;
    private TimeProvider _timeProvider;

    public LoginIdMethodCache(TMethod method, IMemoryCache memoryCache, TimeProvider timeProvider)
    {
        _method = method;
        _memoryCache = memoryCache;
        _timeProvider = timeProvider;
        // The key is the wrapped method type, joined per call with the method's config, so
        // transient wrappers of the same type and config share one entry.
        _cacheKey = typeof(TMethod).FullName!;
    }

    public Task<LoginIdResult> GetLoginIdAsync(ActionRequiringRemoteAuth action, Dictionary<string, string> config,
        bool isRetry)
    {
        var cfg = config.ParseConfig<LoginIdMethodCacheConfig>() ?? new LoginIdMethodCacheConfig();
        // Every result is cached, empty ones included. Action and isRetry are not in the key, so
        // within the duration a cached result answers any call. Config pairs join as "[key,
        // value]" text.
        return _memoryCache.GetOrCreateAsync(_cacheKey + "|" + string.Join("|", config ?? new()), async entry =>
        {
            // Expiry is absolute from the call that creates the entry. With CacheDuration
            // "00:10:00", an entry made at 9:00 lapses at 9:10 however often it is hit.
            entry.AbsoluteExpiration = _timeProvider.GetLocalNow().Add(cfg.CacheDuration);
            return await _method.GetLoginIdAsync(action, config, isRetry);
        });
    }


    public bool IsRemotelyAuthenticated => _method.IsRemotelyAuthenticated;
    public LoginIdMethodType MethodType => _method.MethodType;
}

public class LoginIdMethodCacheConfig
{
    public TimeSpan CacheDuration { get; set; } = TimeSpan.FromHours(1);
}
