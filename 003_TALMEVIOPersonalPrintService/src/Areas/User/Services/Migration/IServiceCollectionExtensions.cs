using Microsoft.Extensions.DependencyInjection.Extensions;
using System.Runtime.InteropServices;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Migration
{
    /// <summary>
    /// Hosted services are only registered here, so on any other platform the migration never runs
    /// at all.
    /// </summary>
    public static class IServiceCollectionExtensions
    {
        public static IServiceCollection AddMigrations(this IServiceCollection services)
        {
            //  migration takes a _really_ long time to timeout when deployed to macOS. So just don't even load it if we aren't on windows.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Returning early leaves the collection unchanged, which also keeps the
                // Windows-only MigrationService from being constructed elsewhere.
                return services;
            }

            services.AddHostedService<MigrationService>();

            return services;
        }
    }
}
