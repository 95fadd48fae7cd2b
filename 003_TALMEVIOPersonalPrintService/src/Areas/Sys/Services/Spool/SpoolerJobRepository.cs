/*
 * Spooler job repository that keeps jobs in the directory named by SystemServiceConfig, or a
 * default spool path, with encryption handled by EncryptedJobRepository. It also finds jobs by IPP
 * job number within one printer.
 */
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool
{
    /// <summary>
    /// This class is responsible for persisting spooled jobs
    /// </summary>
    public class SpoolerJobRepository : EncryptedJobRepository, ISpoolerJobRepository
    {
        public SpoolerJobRepository(IOptions<SystemServiceConfig> config, IConfiguration configuration, ILogger<SpoolerJobRepository> logger, TimeProvider timeProvider)
            : base(configuration, GetDirectoryOrDefault(config), logger, timeProvider)
        {
            CreateBaseDirectory("jobs");
        }

        #region ISpoolerJobRepository

        /// <summary>
        /// Scans all jobs for the printer. IPP numbers can repeat after the spooler's counter
        /// restarts at 1, so the first match in the order returned by GetAllForPrinterAsync wins;
        /// null means none matched.
        /// </summary>
        public async Task<ManagedJob?> GetByIppIdAsync(ManagedPrinterId printer, int id)
        {
            Logger
                .WithProperty("printer", printer.ToString())
                .WithProperty("jobId", id)
                .LogTrace("Retrieving job by IPP job-id");

            var jobs = await GetAllForPrinterAsync(printer);

            return jobs.FirstOrDefault(j => id == j.IppId);
        }
        #endregion

        /// <summary>
        /// Static because it feeds the base constructor call, before the instance exists. A missing
        /// options object, a missing value or an empty SpoolDirectory all fall back to PathHelper's
        /// managed spool path.
        /// </summary>
        private static string GetDirectoryOrDefault(IOptions<SystemServiceConfig> config)
        {
            // Get store directory from config or default
            var directory = config?.Value?.SpoolDirectory;
            if (string.IsNullOrEmpty(directory))
            {
                directory = PathHelper.GetManagedSpoolDirPath();
            }

            return directory;
        }
    }
}
