using System.Runtime.InteropServices;
using TALMEVIO.Cups;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.Extensions.Http;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.Print.Cups;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Registration of the printer install, uninstall and update services.
/// </summary>
public static class PrintersServiceCollectionExtensions
{
    public static IServiceCollection AddPrinters(this IServiceCollection services)
    {
        services.AddMemoryCache();

        // One repository per process, so the printers-changed event reaches every listener.
        services.AddSingleton<IPrinterRepository, ManagedPrinterRepository>();
        services.AddTransient<ISystemUpdater, SystemUpdater>();
        services.AddTransient<IInstallStatusNotifier, InstallStatusNotifier>();

        // The install details come from the Gateway or from the print server's IPP service,
        // depending on the configured authentication method.
        services.AddTransient<GatewayPrinterInstallInfoSource>()
            .AddTransient<IppPrinterInstallInfoSource>()
            .AddTransient<IPrinterInstallInfoSource, ConfigurablePrinterInstallInfoSource>();

        // Windows installs through the driver utility and the OS print queues; other platforms
        // install CUPS queues.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            services.TryAddSingleton<ILocalPrinterSource, WindowsPrinterSource>();
            services.AddTransient<IDrvUtilityExecutor, DrvUtilityExecutor>()
                .AddTransient<IManagedPrinterCreator, WindowsManagedPrinterCreator>()
                .AddTransient<IPrinterInstaller, WindowsPrinterInstaller>()
                .AddTransient<IPrinterPreInstaller, WindowsPrinterPreInstaller>()
                .AddTransient<IPrinterUninstaller, WindowsPrinterUninstaller>()
                .AddTransient<IPrinterUpdater, WindowsPrinterUpdater>();
            services.AddPpmHttpClient<IMfpDeploymentServiceClient, MfpDeploymentServiceClient>()
                .WithHttpClientHandler()
                .WithDefaultCredentials();
        }
        else
        {
            services.TryAddTransient<ICupsInterface, LocalCupsInterface>();
            services.TryAddSingleton<ILocalPrinterSource, CupsPrinterSource>();
            services.AddTransient<IPrinterInstaller, CupsPrinterInstaller>()
                .AddTransient<IPrinterPreInstaller, CupsPrinterPreInstaller>()
                .AddTransient<IPrinterUninstaller, CupsPrinterUninstaller>()
                .AddTransient<IPrinterUpdater, CupsPrinterUpdater>();
        }

        services.AddHostedService<SystemUpdateScheduler>();

        return services;
    }
}
