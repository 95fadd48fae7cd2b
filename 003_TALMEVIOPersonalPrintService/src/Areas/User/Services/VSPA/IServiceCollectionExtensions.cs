using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Services.VSPA;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;

public static class IServiceCollectionExtensions
{
    /// <summary>
    /// Adds all necessary services to support VSPA clients of all types, including all VSPA printer and terminal info
    /// sources, the VSPA connection manager, the <see cref="IVspaService"/> for interacting with VSPA printers and
    /// sessions, and the local printer access interface (<see cref="IVspaLocalPrinterManager"/>).
    /// </summary>
    /// <param name="services">Services to add to.</param>
    /// <param name="configuration">Configuration to bind the <see cref="VspaConfiguration"/> to.</param>
    /// <returns><see cref="IServiceCollection"/> for chaining.</returns>
    public static IServiceCollection AddVspa(this IServiceCollection services, IConfiguration configuration)
    {
        // Windows adds a printer monitor and a default-printer monitor; every platform also gets
        // the managed monitor below.
        if (OperatingSystem.IsWindows())
        {
            // WindowsDefaultPrinterMonitor is registered as its own type, not as IPrinterMonitor.
            services.AddSingleton<IPrinterMonitor, WindowsPrinterMonitor>().AddSingleton<WindowsDefaultPrinterMonitor>();
        }

        // With two IPrinterMonitor registrations on Windows, a single resolve returns the last
        // added (ManagedPrinterMonitor) and an enumerable resolve returns both.
        return services
            .AddVspaTerminalInfoSources()
            .AddSingleton<IVspaPrinterSource, VspaPrinterSource>()
            .AddSingleton<IVspaSessionSource, VspaSessionSource>()
            .AddTransient<IVspaLocalPrinterManager, VspaLocalPrinterManager>()
            .AddSingleton<IPrinterMonitor, ManagedPrinterMonitor>()
            .AddTransient<IVspaService, VspaService>()
            .AddHostedService<VspaConnectionManager>()
            .Configure<VspaConfiguration>(configuration.GetSection("VSPA"));
    }

    /// <summary>
    /// Adds all necessary VSPA terminal info source type instances to discover the terminal's information from the
    /// terminal.
    /// </summary>
    /// <remarks>
    /// <para>
    /// <list type="bullet">
    /// <item>
    /// Works on all OS platforms:
    /// <see cref="TALMEVIO.PersonalPrint.Service.Services.VSPA.EnvironmentTerminalInfoSource"/> and
    /// <see cref="TALMEVIO.PersonalPrint.Service.Services.VSPA.LocalMachineTerminalInfoSource" />.
    /// </item>
    /// <item>
    /// Windows only:
    /// <see cref="TALMEVIO.PersonalPrint.Service.Services.VSPA.PpmRegistryTerminalInfoSource"/>,
    /// <see cref="TALMEVIO.PersonalPrint.Service.Services.VSPA.VmWareTerminalInfoSource"/>,
    /// <see cref="TALMEVIO.PersonalPrint.Service.Services.VSPA.CitrixTerminalInfoSource"/>, and
    /// <see cref="TALMEVIO.PersonalPrint.Service.Services.VSPA.RemoteDesktopTerminalInfoSource"/>.
    /// </item>
    /// </list>
    /// </para>
    /// </remarks>
    /// <param name="services">Services to add to.</param>
    /// <returns><see cref="IServiceCollection"/> for chaining.</returns>
    internal static IServiceCollection AddVspaTerminalInfoSources(this IServiceCollection services)
    {
        // Every registration is kept, so consumers resolving all IVspaTerminalInfoSource instances
        // receive them in this order.
        services.AddTransient<IVspaTerminalInfoSource, LocalMachineTerminalInfoSource>()
            .AddTransient<IVspaTerminalInfoSource, EnvironmentTerminalInfoSource>();

        if (OperatingSystem.IsWindows())
        {
            services.AddTransient<IVspaTerminalInfoSource, RemoteDesktopTerminalInfoSource>()
                .AddTransient<IVspaTerminalInfoSource, CitrixTerminalInfoSource>()
                .AddTransient<IVspaTerminalInfoSource, VmWareTerminalInfoSource>()
                .AddTransient<IVspaTerminalInfoSource, PpmRegistryTerminalInfoSource>();
        }

        return services;
    }
}
