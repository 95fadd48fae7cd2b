using System.Runtime.InteropServices;
using TALMEVIO.LPR;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.LPR;

/// <summary>
/// Registration of services related to the LPR listener.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Sets the options for LprServer as well as registers app-specific processors. These are not GLOBAL, but associated specifically with this endpoint.
    /// </summary>
    /// <param name="services"></param>
    /// <param name="configuration"></param>
    /// <returns></returns>
    public static IServiceCollection AddLprListener(
        this IServiceCollection services,
        IConfiguration configuration)
    {
        // On other platforms nothing is registered, so the listener and processor do not exist
        // there.
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return services;
        }

        // Binds the System:LPRServer section only to LPRServerConfig for this listener.
        services.Configure<LPRServerConfig>(configuration.GetSection("System:LPRServer"));
        // Transient, so each resolution gets a fresh processor; the processor keeps no state of
        // its own between jobs.
        services.AddTransient<ILprQueueProcessor, LprQueueProcessor>();
        services.AddHostedService<LprListener>();
        return services;
    }
}
