/*
 * Registers the print job services with the container: one processor shared for the container's
 * lifetime, and a new session ID resolver and job metadata provider for each resolution.
 */
using Microsoft.Extensions.DependencyInjection;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs
{
    public static class IServiceCollectionExtensions
    {
        public static IServiceCollection AddPrintJobs(this IServiceCollection services)
        {
            services.AddSingleton<IPrintJobProcessor, PrintJobProcessor>();
            services.AddTransient<ISessionIDResolver, SessionIDResolver>();
            services.AddTransient<IJobMetadataProvider, JobMetadataProvider>();

            return services;
        }
    }
}
