using TALMEVIO.Gateway.API.Models.Audit;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.DSR;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR
{
    /// <summary>
    /// Gateway coordination for Direct Secure Release and Local Release jobs: submit, cancel,
    /// release, expiry and completion.
    /// </summary>
    public interface IDsrInteractionService
    {
        /// <summary>
        ///     This method will coordinate with Gateway to submit the job for Direct Secure Release.
        /// </summary>
        /// <remarks>
        ///     This should be rarely if ever needed, as we'll normally have already obtained a job
        ///     ticket for any jobs being routed this way by the <see cref="PrintManager"/>.
        /// </remarks>
        /// <param name="job">
        ///     The job to route for Direct Secure Release including original job details from the
        ///     original spool file to be used when it is released/printed at the direct printer
        /// </param>
        /// <param name="cancellationToken">To cancel the operation</param>
        /// <returns>The ticket ID and information needed to construct the full job</returns>
        Task<SubmitDirectSecureReleaseResult> SubmitDirectSecureReleaseJobAsync(ManagedJob job,
                                                                                CancellationToken cancellationToken = default);

        /// <summary>
        ///     Attempts to cancel the specified job
        /// </summary>
        /// <param name="id">The id of the queued job to cancel</param>
        /// <param name="cancellationToken">To cancel the operation</param>
        Task<bool> CancelDirectSecureReleaseJobAsync(ManagedJobId id,
                                                     CancellationToken cancellationToken = default);

        /// <summary>
        ///     Handles a Direct Secure Release notification from the gateway
        /// </summary>
        /// <param name="id">The notification ID</param>
        /// <param name="request">The notification request</param>
        Task ProcessReleaseRequestAsync(string id, SecurePrintJobReleaseEvent request);

        /// <summary>
        ///     This method will coordinate with Gateway to submit the job for a Local Release
        ///     Service print job. If all goes well, this method will save information about this
        ///     job in its corresponding .json metadata file, and update the job state to queued.
        ///     If something went wrong, it updates the job state to failed.
        /// </summary>
        /// <param name="job">
        ///     The job to route for Local Release including all job details
        /// </param>
        /// <param name="printer">The destination printer for the print job.</param>
        /// <param name="cancellationToken">To cancel the operation</param>
        /// <returns>The SubmitDirectSecureReleaseResult object</returns>
        Task<SubmitDirectSecureReleaseResult> SubmitLocalReleaseJobAsync(ManagedJob job,
                                                                         ManagedPrinter printer,
                                                                         CancellationToken cancellationToken = default);

        /// <summary>
        ///     This method will coordinate with the Gateway to get queued jobs that are expiring
        ///     soon. It then checkes the queued jobs local storage folder to see if any queued jobs
        ///     need to be removed or need to be updated to failed state.
        /// </summary>
        /// <param name="cancellationToken">To cancel the operation</param>
        Task CheckForExpiredJobsAsync(CancellationToken cancellationToken = default);

        /// <summary>
        ///     Submits complete notifications for any jobs that have finished printing
        /// </summary>
        Task CompleteLocalReleaseJobsAsync(CancellationToken cancellationToken = default);
    }
}
