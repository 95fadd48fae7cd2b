/*
 * Registers the spooler. The repository and Spooler are singletons, so the pending pipes and IPP
 * job counter held by Spooler are shared by all consumers. The local job manager is chosen by
 * operating system when the services are registered.
 */
using System.Runtime.InteropServices;
using Microsoft.Extensions.DependencyInjection;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool
{
    public static class IServiceCollectionExtensions
    {
        public static IServiceCollection AddSpooler(this IServiceCollection services)
        {
            services.AddSingleton<ISpoolerJobRepository, SpoolerJobRepository>();
            services.AddSingleton<ISpooler, Spooler>();

            // The check runs once at registration. WindowsJobManager is marked Windows-only, so
            // other platforms get the plain SpoolerJobManager.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                services.AddTransient<ILocalJobManager, WindowsJobManager>();
            }
            else
            {
                services.AddTransient<ILocalJobManager, SpoolerJobManager>();
            }

            return services;
        }
    }
}
