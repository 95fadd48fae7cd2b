/*
 * Registers the DSR printer, job and local release ticket repositories and the interaction service
 * as singletons. It also adds the hosted service that runs the periodic expiry and completion
 * loop.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;

internal static class DsrServiceCollectionExtensions
{
    internal static IServiceCollection AddDirectSecureRelease(this IServiceCollection services)
    {
        // Printers.
        services.AddSingleton<IDsrPrinterRepository, DsrPrinterRepository>();
        
        // Jobs.
        services.AddSingleton<IDsrJobRepository, DsrJobRepository>();

        // Tickets.
        services.AddSingleton<ILocalReleaseTicketRepository, LocalReleaseTicketRepository>();

        services.AddSingleton<IDsrInteractionService, DsrInteractionService>();
        services.AddHostedService<DsrManagementService>();
        
        return services;
    }
}
