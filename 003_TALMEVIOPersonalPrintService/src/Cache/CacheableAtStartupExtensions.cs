/*
 * Adds a type as a transient ICacheableAtStartup, so UseStartupCacheInitialization picks it up;
 * calling it for several types registers all of them.
 */
using Microsoft.Extensions.DependencyInjection;

namespace TALMEVIO.PersonalPrint.Service.Cache;

public static class CacheableAtStartupExtensions
{
    public static IServiceCollection AddCacheAtStartup<TCacheable>(this IServiceCollection services)
        where TCacheable : class, ICacheableAtStartup
    {
        services.AddTransient<ICacheableAtStartup, TCacheable>();
        return services;
    }
}
