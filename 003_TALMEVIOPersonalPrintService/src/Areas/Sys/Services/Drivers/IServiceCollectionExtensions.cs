/*
 * Registers DriverRepository as the singleton IDriverRepository and returns the collection for
 * chaining.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Drivers;

public static class IServiceCollectionExtensions
{
    public static IServiceCollection AddDriverManagement(this IServiceCollection services)
    {
        services.AddSingleton<IDriverRepository, DriverRepository>();
        return services;
    }
}
