/*
 * Defers cache warm-up until the host signals it has started, then runs every registered
 * ICacheableAtStartup source one after another. A failing source is logged and does not stop the
 * ones after it.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Cache;

public static class ApplicationBuilderExtensions
{
    public static IApplicationBuilder UseStartupCacheInitialization(this IApplicationBuilder app)
    {
        var lifetime = app.ApplicationServices.GetRequiredService<IHostApplicationLifetime>();
        // Register takes a plain Action, so this async lambda runs as fire-and-forget and the
        // ApplicationStarted callback returns at its first await instead of waiting for all
        // caches.
        lifetime.ApplicationStarted.Register(async () =>
        {
            var sources = app.ApplicationServices.GetServices<ICacheableAtStartup>().ToList();

            if (!sources.Any())
            {
                return;
            }

            var logger = Log.ForContext(typeof(ICacheableAtStartup));
            logger.Verbose("Initializing caches at startup");

            // Each source is awaited before the next starts, in registration order.
            foreach (var source in sources)
            {
                // The try sits inside the loop so one source's exception skips only that source.
                try
                {
                    await source.CacheAtStartupAsync();
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "Startup cache attempt failed");
                }
            }

            logger.Verbose("Startup cache initialization complete");
        });

        return app;
    }
}
