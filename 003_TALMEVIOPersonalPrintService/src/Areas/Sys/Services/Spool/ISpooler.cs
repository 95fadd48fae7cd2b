using System.Collections;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Net.Sockets;
using Microsoft.Extensions.Options;
using System.IO;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using System.Buffers;
using System.Data.Common;
using TALMEVIO.Gateway.API.Models.Audit;
using TALMEVIO.Gateway.API.Models.PrintServer;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool {
    /// <summary>
    ///     Defines a spooling service that manages all known ManagedJobs on the local system
    /// </summary>
    public interface ISpooler
    {
        /// <summary>
        ///     Adds a new print job to the spooler
        /// </summary>
        /// <param name="pipe">The pipe streaming data from the source</param>
        /// <returns>The spooled job</returns>
        Task<ManagedJob> AddJobAsync(JobPipe pipe);

        /// <summary>
        ///     Gets all spooled jobs
        /// </summary>
        /// <param name="printer">
        ///     If specified, only return jobs destined for a given printer
        /// </param>
        /// <returns>All spooled jobs</returns>
        Task<IEnumerable<ManagedJob>> GetJobsAsync(ManagedPrinterId? printer = default);

        /// <summary>
        ///     Gets a spooled job by id
        /// </summary>
        /// <param name="jobId">The id of the job to retrieve</param>
        /// <returns>The retrieved job or null if the job does not exist</returns>
        Task<ManagedJob?> GetJobAsync(ManagedJobId jobId);

        /// <summary>
        ///     Updates a spooled job with flags and a job state. Any attributes that are null indicate to not
        ///     overwrite the current job values.
        /// </summary>
        /// <param name="job">Needs to at least have its id set, but otherwise has its fields overwritten</param>
        /// <returns>The updated job or null if the job does not exist</returns>
        Task<ManagedJob?> UpdateJobAsync(ManagedJob job);

        /// <summary>
        ///     Deletes the specified job; removes all cached information from this class,
        ///     containment class, and the LPR Port Monitor.
        /// </summary>
        /// <param name="job">The job to delete</param>
        /// <returns>The deleted job</returns>
        Task<ManagedJob?> DeleteJobAsync(ManagedJob job);

        /// <summary>
        /// Computes the relative up time since the specified time to the current time or the
        /// relative uptime of this process if <c>null</c> is provided.
        /// </summary>
        /// <param name="time">The time to return and relative up time to, or from the start of the app session to now</param>
        /// <returns>The number of seconds of relative uptime since the specified time or from the start of the instance</returns>
        int GetRelativeUpTime(DateTimeOffset? time = null);

        /// <summary>
        /// Waits for a job to be fully transferred or times out after a default 15min, whichever comes first
        /// </summary>
        /// <param name="jobId">The job by id to wait on</param>
        Task WaitForJobTransferAsync(ManagedJobId jobId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Invokes the base64 transferrer implementation to send a specified job to a specified stream
        /// </summary>
        /// <param name="jobId">The job to transfer</param>
        /// <param name="outputStream">The output stream</param>
        /// <param name="cancellationToken">To cancel the operation, optional</param>
        Task TransferJobAsync(ManagedJobId jobId, Stream outputStream, CancellationToken cancellationToken = default);
    }

    /// <summary>
    ///     Manages the stored local jobs on the spooler for the user
    /// </summary>
    public interface ISpoolerJobRepository
    {
        /// <summary>
        ///     Gets a job by ManagedJobId
        /// </summary>
        Task<ManagedJob?> GetByIdAsync(ManagedJobId id);

        /// <summary>
        ///     Gets a job by IppId and printerId
        /// </summary>
        Task<ManagedJob?> GetByIppIdAsync(ManagedPrinterId printer, int id);

        /// <summary>
        ///     Gets all managed jobs known to the repository
        /// </summary>
        Task<IEnumerable<ManagedJob>> GetAllAsync();

        /// <summary>
        ///     Gets all managed jobs known to the repository for a given printer
        /// </summary>
        Task<IEnumerable<ManagedJob>> GetAllForPrinterAsync(ManagedPrinterId printer);

        /// <summary>
        ///     Create an ManagedJob in the supplied printer directory
        /// </summary>
        Task<ManagedJob?> AddOrUpdateAsync(ManagedJob job);

        /// <summary>
        ///     Deletes a job
        /// </summary>
        /// <param name="job">The job to delete</param>
        /// <returns>The deleted job</returns>
        Task<ManagedJob?> DeleteAsync(ManagedJob job, bool retainInCache = false);

        /// <summary>
        ///     Get the file path to a .attr file
        /// </summary>
        string GetAttributeFilePath(ManagedJobId id);

        /// <summary>
        ///     Get the file path to a .spl file
        /// </summary>
        string GetSpoolFilePath(ManagedJobId id);

        /// <summary>
        ///     Create spool directory for printer in ProgramData
        /// </summary>
        void EnsureDirectoryExists(ManagedPrinterId printer);
    }
}
