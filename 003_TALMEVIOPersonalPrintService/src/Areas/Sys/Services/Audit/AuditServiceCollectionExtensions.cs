/*
 * Registers the audit services: the validator, expirer, locator and batch uploader as transient
 * services, one shared record repository, and the scheduler on every platform. On Windows the DRV
 * utility reporter is the only data reporter and no expiry service runs. On other platforms the
 * gateway reporter is added together with the background expiry service.
 */
using TALMEVIO.PersonalPrint.Service.Services.Validators;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

using System.Runtime.InteropServices;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit
{
    public static class AuditServiceCollectionExtensions
    {
        public static IServiceCollection AddAudit(this IServiceCollection services)
        {
            _ = services.AddTransient<IAuditValidator, AuditValidator>()
                .AddTransient<IAuditExpirer, AuditExpirer>()
                .AddTransient<IAuditReporterLocator, AuditReporterLocator>()
                .AddTransient<IAuditBatchUploader, AuditBatchUploader>()
                .AddSingleton<IAuditRecordRepository, AuditRecordRepository>()

                .AddHostedService<AuditScheduler>();

            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                _ = services.AddTransient<IAuditDataReporter, DrvAuditDataReporter>();
            else
                _ = services.AddTransient<IAuditDataReporter, AuditDataReporter>()
                    .AddHostedService<AuditExpiryService>();

            return services;
        }
    }
}
