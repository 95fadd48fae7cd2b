using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Logging;

public static class LifetimeStatusLoggingExtensions
{
    /// <summary>
    /// Logs when the host has started, is stopping and has stopped.
    /// </summary>
    public static IApplicationBuilder UseApplicationLifetimeStatusLogging<TStartup>(this IApplicationBuilder app)
    {
        var lifetime = app.ApplicationServices.GetRequiredService<IHostApplicationLifetime>();
        var logger = Log.ForContext<TStartup>();

        lifetime.ApplicationStarted.Register(() => logger.Information("Application started"));
        lifetime.ApplicationStopping.Register(() => logger.Information("Application stopping"));
        lifetime.ApplicationStopped.Register(() => logger.Information("Application stopped"));

        return app;
    }
}
