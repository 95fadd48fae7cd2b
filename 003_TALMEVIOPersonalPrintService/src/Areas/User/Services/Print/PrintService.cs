/*
 * Runs a print job from download through preparation to submission, then recovers when it fails.
 * PrintAsync registers the job in the shared job cache and runs ProcessJobAsync inside
 * _jobCache.RunInLockAsync. On success or cancellation it unregisters the job; otherwise it passes
 * the result to HandleFailureAsync. That method may fall back to local release for a
 * secure-release printer, show an error popup that can start a user retry, and finally start a
 * background auto-retry loop that calls RetryInternalAsync. Flags on ManagedJob (IsPrintReady,
 * IsInAutoRetry, IsInErrorPopupRetry, ErrorPopupCount) are shared by these paths and keep them
 * from running over each other.
 */
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Audit;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;
using TALMEVIO.PersonalPrint.Service.Services.Validators;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Logging;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.Session;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print
{
    /// <summary>
    /// Holds only injected dependencies and one event. All per-job state lives on the ManagedJob
    /// instances and in the job cache, so one instance can serve many jobs.
    /// </summary>
    class PrintService : IPrintService
    {
        private readonly ILogger<PrintService> _logger;
        private readonly IStringLocalizer<Localization> L;
        private readonly IPrintSubmitterLocator _submitterLocator;
        private readonly IJobCache _jobCache;
        private readonly IUserJobRepository _jobRepository;
        private readonly IJobAttributesSource _jobAttrs;
        private readonly IUserInterfaceService _uiService;
        private readonly IPolicyService _policyService;
        /// <summary>
        /// Read through CurrentValue at each decision, so configuration changes affect later jobs
        /// and later retry steps. Every read falls back to defaults when a section is null.
        /// </summary>
        private readonly IOptionsMonitor<PrintingConfiguration> _printingConfig;
        private readonly IAuditValidator _auditValidator;
        private readonly IUserServiceGatewayInteraction _gatewayInteraction;
        private readonly IGatewayStatusService _gatewayStatusService;
        private readonly ISystemServiceIpc _systemServiceIpc;
        private readonly IAuditRecordSubmitter _auditSubmitter;
        private readonly IDesktopSessionInfoProvider _sessionInfoProvider;
        private readonly IJobMetadataProvider _metadataProvider;

        public PrintService(
            ILogger<PrintService> logger,
            IPrintSubmitterLocator submitterLocator,
            IJobCache jobCache,
            IUserJobRepository jobRepository,
            IJobAttributesSource jobAttrs,
            IUserInterfaceService uiService,
            IPolicyService policyService,
            IOptionsMonitor<PrintingConfiguration> printingConfig,
            IAuditValidator auditValidator,
            IUserServiceGatewayInteraction gatewayInteraction,
            IGatewayStatusService gatewayStatusService,
            ISystemServiceIpc systemServiceIpc,
            IJobMetadataProvider metadataProvider,
            IAuditRecordSubmitter auditSubmitter,
            IDesktopSessionInfoProvider sessionInfoProvider,
            IStringLocalizer<Localization> localizer
        ) {
            _logger = logger;
            _submitterLocator = submitterLocator;
            _jobCache = jobCache;
            _jobRepository = jobRepository;
            _jobAttrs = jobAttrs;
            _uiService = uiService;
            _policyService = policyService;
            _printingConfig = printingConfig;
            _auditValidator = auditValidator;
            _gatewayInteraction = gatewayInteraction;
            _gatewayStatusService = gatewayStatusService;
            _systemServiceIpc = systemServiceIpc;
            _metadataProvider = metadataProvider;
            _auditSubmitter = auditSubmitter;
            _sessionInfoProvider = sessionInfoProvider;
            L = localizer;
        }

        /// <summary>
        /// Raised from EnsureJobIsPrintReadyAsync only when refreshing group membership added at
        /// least one group to the job.
        /// </summary>
        public event EventHandler<UserServiceSessionInfo> GroupMembershipChanged;

        /// <summary>
        /// Entry point for a newly spooled job. connectionId identifies the system service
        /// connection the job data is downloaded through. The caller's cancellationToken is used
        /// only for failure handling; processing runs with the token that RunInLockAsync supplies.
        /// </summary>
        public async Task<JobSubmitResult> PrintAsync(
            ManagedJob job,
            string connectionId,
            CancellationToken cancellationToken = default
        ) {
            // This default failure is what remains when ProcessJobAsync throws, because the catch
            // below logs and sets the status but does not replace the result.
            var result = new JobSubmitResult(
                successful: false,
                message: "Failed to prepare print job"
            );

            // Add job to cache or abort if already managed
            _logger.LogDebug("Registering job in cache");
            if (!await _jobCache.RegisterJobAsync(job)) {
                _logger.LogDebug("Job is already cached");
                // A duplicate request is reported as success without touching the job, so no
                // second failure handling or retry starts for it.
                return new JobSubmitResult(successful: true, message: "Already processing");
            }

            try {
                _logger.LogDebug("Processing print job");
                // The lambda captures connectionId because RunInLockAsync hands over only the job
                // and a token.
                result = await _jobCache.RunInLockAsync(job, (j, ct) => ProcessJobAsync(j, connectionId, ct));
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Error processing job");
                // An exception leaves result as the default failure, which then goes into
                // HandleFailureAsync like any other failure.
                await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Error, "Failed to prepare print job");
            }

            // On failure the job stays registered so popups and retries can still find it;
            // RetryInternalAsync and the auto-retry loop unregister it later.
            if (result.Successful || job.IsCanceled) {
                await _jobCache.UnregisterJobAsync(job);
            }
            else {
                result = await HandleFailureAsync(job, result, cancellationToken: cancellationToken);
            }

            return result;
        }

        /// <summary>
        /// Recovery runs in a fixed order: local release fallback, then error popup with possible
        /// user retry, then automatic retry. isLocalRelease is true only when called from
        /// PrintLocalReleaseAsync, which stops the fallback from being offered twice. A successful
        /// result is returned untouched.
        /// </summary>
        async Task<JobSubmitResult> HandleFailureAsync(
            ManagedJob job,
            JobSubmitResult result,
            bool isLocalRelease = false,
            CancellationToken cancellationToken = default) {
            if (result.Successful) {
                return result;
            }

            // All three must hold: the printer uses direct secure release, the failure is flagged
            // as a Gateway error, and the user did not cancel. Gateway-error results come from
            // JobFailedDueToGatewayDownAsync, the attribute lookup in EnsureJobIsPrintReadyAsync
            // and the CapabilitiesUnknownException path in SubmitAsync.
            var dsrFailed = job.Printer.IsDirectSecureRelease && result.IsGatewayError && !job.IsCanceled;
            if (dsrFailed && !isLocalRelease) {
                // A missing DSR section or flag counts as disabled.
                var localReleaseEnabled = _printingConfig.CurrentValue?.DSR?.EnableLocalRelease ?? false;
                _logger.WithProperty("localReleaseEnabled", localReleaseEnabled)
                       .LogTrace("Detected failed Gateway DSR job");
                if (localReleaseEnabled) {
                    result = await PrintLocalReleaseAsync(job, cancellationToken);
                    // A failed fallback result has already passed through HandleFailureAsync
                    // inside PrintLocalReleaseAsync. Here it continues to the popup and auto-retry
                    // steps below.
                    if (result.Successful || job.IsCanceled) {
                        return result;
                    }
                }
            }

            // A missing error section yields a default configuration object instead of null.
            var errorPopupConfig = _printingConfig.CurrentValue?.Error?.PrintingErrorPopup
                ?? new PrintingErrorPopupErrorConfiguration();

            // Handle printing error popup handling
            if (errorPopupConfig.DisplayPopupPrompt) {
                // The user's answer comes back through the job itself: IsCanceled for cancel,
                // IsInErrorPopupRetry for retry.
                await DisplayErrorPromptIfNeededAsync(job);
                if (job.IsCanceled) {
                    _logger.LogInformation("Job canceled by the user via printing error popup");
                    // Stores the canceled state in the cache before unregistering the job.
                    await _jobCache.UpdateJobAsync(job);
                    result = new JobSubmitResult(successful: false, message: "Canceled", extendedMessage: "Job canceled by the user via printing error popup");
                    await _jobCache.UnregisterJobAsync(job);
                    return result;
                }

                // Handle retry if error prompt retry
                if (job.IsInErrorPopupRetry) {
                    _logger.LogInformation("Job retry initiated by user error prompt");
                    // Retries under a popup can repeat. With MaxErrorPopupCount 3: the first popup
                    // sets the count to 1; if that retry fails, RetryInternalAsync calls back here
                    // and a second popup shows, and so on. After the third popup the count is 3,
                    // RetryInternalAsync stops recursing, and 3 < 3 is false, so the code below
                    // clears the flag and auto retry is considered.
                    result = await RetryAsync(job, cancellationToken);
                    if (job.ErrorPopupCount < errorPopupConfig.MaxErrorPopupCount) {
                        _logger.LogDebug("Error prompt threshold not exceeded - bypassing auto retry check");
                        return result;
                    }
                    job.IsInErrorPopupRetry = false;  // Error popup no more - proceed to next retry step
                }
            }

            // Check for auto retry eligibility
            if (result.DisableAutoRetry) {
                _logger.LogTrace("Auto retry is disabled for job");
                return result;
            }

            // RetryPending is true only when AutoRetryIfNeeded actually started a background loop.
            result.RetryPending = AutoRetryIfNeeded(job, isLocalRelease, cancellationToken);

            return result;
        }


        /// <summary>
        /// Works like PrintAsync but runs the local release fallback under the job lock. It is used
        /// only after a Gateway secure-release failure.
        /// </summary>
        async Task<JobSubmitResult> PrintLocalReleaseAsync(ManagedJob job, CancellationToken cancellationToken = default) {
            var result = new JobSubmitResult(
                successful: false,
                message: "Failed to prepare print job"
            );
            try {
                _logger.LogDebug("Processing print job as Local Release");
                // The method group fits RunInLockAsync's (job, token) delegate directly, so no
                // lambda is needed.
                result = await _jobCache.RunInLockAsync(job, ProcessLocalReleaseFallbackAsync);
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Error processing job");
                await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Error, "Failed to prepare print job");
            }

            if (result.Successful || job.IsCanceled) {
                await _jobCache.UnregisterJobAsync(job);
            }
            else {
                // This passes isLocalRelease true, so the dsrFailed check in HandleFailureAsync
                // does not offer the local release fallback again if the failure is once more a
                // Gateway error on a secure-release printer.
                result = await HandleFailureAsync(job, result, isLocalRelease: true, cancellationToken: cancellationToken);
            }

            return result;
        }

        /// <summary>
        /// Sets the status to Spooling, downloads the job data to the spool file, prepares the job,
        /// submits it, and on success sends an audit record. Each failure returns a non-Gateway
        /// result, so HandleFailureAsync does not offer local release for it.
        /// </summary>
        async Task<JobSubmitResult> ProcessJobAsync(ManagedJob job, string connectionId, CancellationToken cancellationToken = default) {
            _logger.LogDebug("Setting status of job to 'Spooling'");
            await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Spooling, "Spooling");

            // Download job
            try {
                _logger.LogInformation("Attempting download of job from the system service");
                // Infile is set before the download so SubmitAsync can use it as the last fallback
                // when TempFile and InfileCopy are null.
                job.Infile = _jobRepository.GetSpoolFilePath(job.Id);
                // FileMode.Create truncates any existing spool file, so a repeated download
                // replaces earlier data. The using block closes the file before preparation and
                // submission read it.
                await using (var fs = new FileStream(
                    job.Infile,
                    FileMode.Create,
                    FileAccess.Write,
                    FileShare.Read,
                    bufferSize: 81920,
                    useAsync: true
                )) {
                    await _systemServiceIpc.DownloadJobFileAsync(job, SystemServiceConnectionToken.FromConnectionId(connectionId), fs);
                    _logger.WithProperty("path", job.Infile).LogInformation("Successfully downloaded job");
                }
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Failed to download job");
                // The exception text goes into both the cached status and the extended message
                // shown with the result.
                await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Error, "Error reading print data file", ex.Message);
                return new JobSubmitResult(
                    false,
                    "Error reading print data file",
                    "Failed to download job" + $"\n\n{ex.Message}"
                );
            }
            // Ensure job is print ready
            var readyResult = await EnsureJobIsPrintReadyAsync(job, false, cancellationToken);
            if (!readyResult.Successful) {
                return readyResult;
            }

            _logger.LogDebug("Setting status of job to 'Submitting'");
            // The status is Printing with the message "Submitting", matching what the prompt and
            // retry paths use.
            await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Printing, "Submitting");
            var result = await SubmitAsync(job, cancellationToken);

            // Submit audit record for eligible protocols
            if (result.Successful) {
                // Only the first successful submission audits here. Successful retries audit in
                // RetryInternalAsync instead, except for local release.
                await SubmitAuditRecordAsync(job);
            }

            return result;
        }


        /// <summary>
        /// Prepares a job once: metadata, attributes, optional group refresh, policies, user
        /// prompt, then policy enforcement, and finally sets IsPrintReady. Order matters because
        /// the prompt reads the applied policies and enforcement sees the job as the prompt left
        /// it. Local release calls skip the Gateway availability check.
        /// </summary>
        async Task<JobSubmitResult> EnsureJobIsPrintReadyAsync(ManagedJob job, bool isLocalRelease, CancellationToken cancellationToken = default) {
            // If gateway is required for printing, but it is not available, bail immediately
            // with an error that does not indicate that subsequent retries are needed.
            if (
                !isLocalRelease &&
                await IsGatewayRequiredAndDownAsync(job, cancellationToken)
            ) {
                return await JobFailedDueToGatewayDownAsync(job);
            }

            // The Gateway check above runs even for ready jobs, so a retry still fails fast while
            // the Gateway is down. A job already marked ready skips all later steps and never
            // prompts the user twice.
            if (job.IsPrintReady) {
                return new JobSubmitResult(successful: true);
            }

            try {
                _logger.LogDebug("Populating job metadata");
                await _metadataProvider.RetrieveMetadataAsync(job);
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Failed to populate job metadata");
                await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Error, "Failed to prepare print job", ex.Message);
                return new JobSubmitResult(
                    false,
                    "Failed to prepare print job",
                    "Failed to populate job metadata" + $"\n\n{ex.Message}"
                );
            }
            try {
                // Get attributes
                _logger.LogDebug("Determining attributes for job");
                // The attribute source can cancel the job, so cancellation is checked right after
                // the call.
                await _jobAttrs.GetJobAttributesAsync(job);
                if (job.IsCanceled) {
                    _logger.LogInformation("Job canceled");
                    await _jobCache.UpdateJobAsync(job);
                    return new JobSubmitResult(successful: false, message: "Canceled");
                }
            }
            catch (HttpRequestException ex) when (
                ex.TryGetGatewayErrorResponse(out var error)) {
                // Unlike the general catch below, this path leaves the job status unchanged and
                // marks the result as a Gateway error, which lets HandleFailureAsync consider the
                // local release fallback.
                _logger.LogError(ex, "Failed to determine print job attributes due to Gateway error");
                return new JobSubmitResult(successful: false, message: "Error communicating with print server", extendedMessage: "Failed to determine print job attributes due to Gateway error", isGatewayError: true);
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Failed to determine print job attributes");
                await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Error, "Failed to prepare print job", ex.Message);
                return new JobSubmitResult(
                    false,
                    "Failed to prepare print job",
                    "Failed to determine print job attributes" + $"\n\n{ex.Message}"
                );
            }
            // Merges the current session groups into job.UserGroups without duplicates and never
            // removes any. Example: job has [A, B], session has [B, C]; C is added, the count goes
            // from 2 to 3, and the event is raised.
            if (_printingConfig.CurrentValue?.RefreshGroupMembershipOnPrint == true) {
                var session = await _sessionInfoProvider.GetSessionInfoAsync();

                var previousGroupCount = job.UserGroups.Count;
                foreach (var group in session.GroupMembership) {
                    if (!job.UserGroups.Exists(jgroup => jgroup == group)) {
                        job.UserGroups.Add(group);
                    }
                }

                if (previousGroupCount != job.UserGroups.Count) {
                    GroupMembershipChanged.Invoke(this, session); // inform user service to update its credential user
                }
            }

            // Get policy requirements
            try {
                _logger.LogDebug("Determining print policies for job");
                // Policies must be applied before DisplayJobPromptIfNeededAsync, which asks the
                // policy service whether a popup is needed.
                await _policyService.ApplyPoliciesAsync(job);
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Failed to determine print policies for job");
                await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Error, "Failed to prepare print job", ex.Message);
                return new JobSubmitResult(
                    false,
                    "Failed to prepare print job",
                    "Failed to determine print policies for job" + $"\n\n{ex.Message}"
                );
            }
            // Submit policy/delegate info to user gateway/interface to display and get results
            await DisplayJobPromptIfNeededAsync(job);
            if (job.IsCanceled) {
                _logger.LogInformation("Job canceled by the user");
                await _jobCache.UpdateJobAsync(job);
                return new JobSubmitResult(successful: false, message: "Canceled");
            }

            // Not wrapped in a try, so an exception here propagates to the caller instead of
            // becoming a result.
            await _policyService.EnforcePolicyAsync(job);

            // Marks the job ready; later retries return at the IsPrintReady check and skip
            // preparation.
            job.IsPrintReady = true;

            return new JobSubmitResult(successful: true);
        }

        /// <summary>
        /// Only an enabled Gateway and a printer that is not direct make the Gateway's availability
        /// matter. Direct printers always get false.
        /// </summary>
        async Task<bool> IsGatewayRequiredAndDownAsync(ManagedJob job, CancellationToken cancellationToken = default) {
            // Determine whether this job requires a connection to the Gateway
            // If so, see if Gateway down to prevent unnecessary retry effort
            if (
                _gatewayInteraction.IsGatewayEnabled() &&
                !job.Printer.PrinterIsDirect
            ) {
                return !await _gatewayStatusService.IsGatewayAvailableAsync(cancellationToken);
            }

            return false;
        }

        /// <summary>
        /// Sets the cached status to Error and returns a Gateway error with DisableAutoRetry.
        /// HandleFailureAsync still runs the popup step for it but stops before automatic retry.
        /// </summary>
        async Task<JobSubmitResult> JobFailedDueToGatewayDownAsync(ManagedJob job) {
            _logger.LogError("Failed to connect to the Gateway");
            await _jobCache.UpdateJobStatusAsync(
                job,
                PrintJobStatus.Error,
                "Error communicating with print server",
                "Failed to connect to the Gateway"
            );

            // return with indicator of gateway error and skip retry
            return new JobSubmitResult(
                successful: false,
                message: "Error communicating with print server",
                extendedMessage: "Failed to connect to the Gateway",
                isGatewayError: true
            ) {
                DisableAutoRetry = true
            };
        }

        /// <summary>
        /// Runs one retry under the job lock. It refreshes the printer, prepares the job if needed
        /// and submits. On failure it may go back into HandleFailureAsync for another popup. On
        /// success it audits, unless this is local release, and unregisters the job.
        /// </summary>
        private async Task<JobSubmitResult> RetryInternalAsync(ManagedJob job, bool isLocalRelease = false, CancellationToken cancellationToken = default) {
            var result = await _jobCache.RunInLockAsync(job, async (j, ct) => {
                // The linked source fires when either the caller's token or the lock's token is
                // canceled; the finally disposes it.
                CancellationTokenSource linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, ct);
                try {
                    // A canceled or already delivered job counts as success, which ends the
                    // auto-retry loop and the popup recursion.
                    if (j.IsCanceled || j.IsDelivered) {
                        return new JobSubmitResult(successful: true);
                    }

                    // The printer is fetched again so a retry uses its current settings; a null
                    // answer keeps the old printer.
                    var newPrinter = await _systemServiceIpc.GetPrinterAsync(job.Printer.Id);
                    if (newPrinter != null) {
                        job.Printer = newPrinter;
                    }

                    // Ensure job is print ready
                    var readyResult = await EnsureJobIsPrintReadyAsync(job, isLocalRelease, linkedCts.Token);
                    if (!readyResult.Successful) {
                        return readyResult;
                    }

                    _logger.LogInformation("Retrying print");
                    await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Printing, "Retrying");
                    var result = await SubmitAsync(j, linkedCts.Token);
                    return result;
                }
                finally {
                    linkedCts?.Dispose();
                }
            });

            // Handle retry failure from printing error popup
            if (!result.Successful) {
                // Recursing only while the popup is enabled, a popup retry is in progress and the
                // count is under the maximum keeps the popup chain bounded by MaxErrorPopupCount.
                var errorPopupConfig = _printingConfig.CurrentValue?.Error?.PrintingErrorPopup
              ?? new PrintingErrorPopupErrorConfiguration();
                if (errorPopupConfig.DisplayPopupPrompt
                  && job.IsInErrorPopupRetry
                  && job.ErrorPopupCount < errorPopupConfig.MaxErrorPopupCount
                ) {
                    result = await HandleFailureAsync(job, result, cancellationToken: cancellationToken);
                }
                return result;
            }

            // Notify audit submitter for eligible protocols
            if (!isLocalRelease) {
                await SubmitAuditRecordAsync(job);
            }
            await _jobCache.UnregisterJobAsync(job); // in case reprocessed after a retry prompt or service restart
            return result;
        }

        /// <summary>
        /// Public retry entry, used by HandleFailureAsync for popup retries. It always runs the
        /// normal (non-local-release) path.
        /// </summary>
        public async Task<JobSubmitResult> RetryAsync(
            ManagedJob job,
            CancellationToken cancellationToken = default
        ) {
            var result = await RetryInternalAsync(job, isLocalRelease: false, cancellationToken);
            return result;
        }

        /// <summary>
        /// Sends the job data to the submitter chosen for the job and turns its result into a cache
        /// status. The data file is the first non-null of TempFile, InfileCopy and Infile.
        /// Exceptions become failure results instead of propagating.
        /// </summary>
        async Task<JobSubmitResult> SubmitAsync(ManagedJob job, CancellationToken cancellationToken) {
            try {
                string dataFile = job.TempFile ?? job.InfileCopy ?? job.Infile;
                var submitter = await _submitterLocator.GetPrintSubmitterAsync(job);
                _logger.WithProperty("protocol", submitter.Protocol.ToString())
                    .LogDebug("Preparing to submit job");
                JobSubmitResult result;
                await using (var fs = new FileStream(dataFile, FileMode.Open, FileAccess.Read, FileShare.Read, bufferSize: 4096, useAsync: true)) {
                    result = await submitter.SubmitAsync(fs, job, cancellationToken);
                }

                // Null result
                if (result == null) {
                    // This should never happen if communicating with 'sane' outside parties (e.g. our own Gateway)
                    _logger.LogCritical("Unexpected null result returned by print job submitter");

                    // Without a result to report, the status is set to Error with a generic
                    // message.
                    await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Error, "Error submitting print job");
                }
                else if (!result.Successful) {
                    // Failed - Canceled
                    if (job.IsCanceled) {
                        // Cancellation during submission returns "Canceled" without changing the
                        // cached status.
                        return new JobSubmitResult(successful: false, message: "Canceled");
                    }

                    // Failed - Print failure
                    var msg = string.IsNullOrEmpty(result.Message)
                        ? "Error submitting print job"
                        : result.Message;
                    var extended = string.IsNullOrEmpty(result.ExtendedMessage)
                        ? string.Empty
                        : result.ExtendedMessage;
                    _logger.WithProperty("errorMessage", msg).LogError("Failed to submit print job");

                    // A submitter that set UserIntervention keeps that status instead of having it
                    // overwritten by Error. DisplayErrorPromptIfNeededAsync accepts both statuses.
                    if (job.Status != PrintJobStatus.UserIntervention) {
                        await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Error, msg, extended);
                    }
                }
                else if (!string.IsNullOrEmpty(result.JobURI)) {
                    _logger.WithProperty("jobUri", result.JobURI).LogInformation("Job submitted successfully");
                    // IsDelivered stops further retries: RetryInternalAsync returns early for it
                    // and the auto-retry loop checks it.
                    job.IsDelivered = true;
                    await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Printed, "Delivered to print server", string.Empty);
                }
                else {
                    _logger.LogInformation("Job printed successfully");
                    job.IsDelivered = true;
                    // Without a job URI the submitter's own message is preferred, falling back to
                    // "Delivered to printer".
                    await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Printed, string.IsNullOrEmpty(result.Message) ? "Delivered to printer" : result.Message, string.Empty);
                }
                return result;
            }
            catch (CapabilitiesUnknownException ex) {
                _logger.LogError(ex, "Error submitting print job");
                await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Error, "Error submitting print job", ex.Message);
                // Flagged as a Gateway error so HandleFailureAsync can try local release for
                // secure-release printers.
                return new JobSubmitResult(successful: false, message: "Error communicating with print server", extendedMessage: ex.Message, isGatewayError: true);
            }
            catch (Exception ex) {
                _logger.LogError(ex, "Error submitting print job");
                await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Error, "Error submitting print job", ex.Message);
                return new JobSubmitResult(successful: false, message: "Error submitting print job", extendedMessage: ex.Message);
            }
        }

        /// <summary>
        /// Starts at most one background retry loop per job and returns true only when it started
        /// one. A zero or negative interval, a running loop or a pending popup retry each return
        /// false. The configuration snapshot in cfg is taken once, so MaxAutoRetries changes made
        /// after the loop starts are ignored.
        /// </summary>
        bool AutoRetryIfNeeded(ManagedJob job, bool isLocalRelease = false, CancellationToken cancellationToken = default) {
            var cfg = _printingConfig.CurrentValue ?? new PrintingConfiguration();
            var retryInterval = cfg.GetRetryInterval(job);
            if (retryInterval.TotalSeconds <= 0) {
                _logger.LogTrace("Automatic retry of failed job is disabled");
                return false;
            }

            // Only allow one retry task to be active at a given time
            if (job.IsInAutoRetry) {
                return false;
            }

            // Cancel any auto retry while a user error popup retry is pending or in progress
            if (job.IsInErrorPopupRetry) {
                _logger.LogTrace("Bypassing automatic retry of failed job due to error prompt retry");
                return false;
            }

            // Set before the task starts so a second call arriving meanwhile returns false at the
            // check above. It also blocks error popups for this job.
            job.IsInAutoRetry = true;

            // Fire-and-forget: the caller gets true at once, and every exception is caught inside
            // the task.
            _ = Task.Run(async () => {
                // The logging scope adds the job and printer ids to every message in the loop and
                // is disposed in the outer finally.
                var logContext = _logger.WithProperty("job", job.Id.ToString())
                    .WithProperty("printer", job.Id.PrinterId.ToString())
                    .BeginScope();
                try {
                    bool alreadyUnregistered = false;
                    try {
                        var maxRetries = cfg.MaxAutoRetries;
                        int retries = 0;
                        // A null MaxAutoRetries means the loop runs until a retry succeeds or is
                        // stopped. With MaxAutoRetries 3, attempts run at retries 0, 1 and 2, then
                        // the loop ends and the limit is logged.
                        while (!maxRetries.HasValue || retries < maxRetries.Value) {
                            _logger.WithProperty("jobStatus", job.Status)
                                .WithProperty("jobStatusMessage", job.StatusMessage)
                                .WithProperty("retryInterval", retryInterval)
                                .LogInformation("Waiting to retry print job submission");
                            try {
                                await Task.Delay(retryInterval, cancellationToken);
                            }
                            catch (OperationCanceledException) {
                                // Cancellation during the wait leaves the job registered, because
                                // the flag skips the unregister in the finally.
                                alreadyUnregistered = true;
                                _logger.WithUserJobDetails(job).LogInformation("Job canceled while waiting for retry");
                                return;
                            }

                            // Check if job has been canceled during the wait
                            if (
                                !_jobCache.TryGetJob(job.Id, out _) &&
                                (job.IsCanceled || job.IsDelivered)
                            ) {
                                alreadyUnregistered = true; // CompleteAsync also unregisters job
                                _logger.LogInformation("Stopping automatic retry for job already manually canceled or delivered");
                                return;
                            }

                            if (retries == 0) {
                                _logger.WithUserJobDetails(job).LogInformation("Beginning retry process of job");
                            }

                            // Uses the same isLocalRelease mode as the failure that started the
                            // loop.
                            var result = await RetryInternalAsync(job, isLocalRelease, cancellationToken);

                            // Stop only if successful
                            if (result.Successful) {
                                return;
                            }

                            retries++;

                            // Next retry - refresh interval
                            retryInterval = cfg.GetRetryInterval(job);
                        }

                        _logger.WithProperty("failedAttempts", maxRetries)
                            .LogError("Reached max retry attempts for job");
                    }
                    catch (Exception ex) {
                        _logger.LogError(ex, "Job retry failed");
                    }
                    finally {
                        // Runs after the limit is reached, after an exception and after success,
                        // so a job whose loop ends this way is removed from the cache.
                        if (!alreadyUnregistered) {
                            await _jobCache.UnregisterJobAsync(job);
                        }
                    }
                }
                finally {
                    logContext?.Dispose();
                }
            }, cancellationToken);

            return true;
        }

        /// <summary>
        /// Shows the policy/delegate prompt when either is needed and waits for the user. The job
        /// is Paused while waiting. After the prompt, delegates chosen by the user are written to
        /// the DELEGATE attribute unless the job was canceled.
        /// </summary>
        private async Task DisplayJobPromptIfNeededAsync(ManagedJob job) {
            job.NeedsPolicyPrompt = _policyService.IsPopupNeeded(job);
            if (!job.NeedsPolicyPrompt && !job.NeedsDelegatePrompt) {
                _logger.LogTrace("No policy or delegate prompt required for job");
                return;
            }

            // Notify user gateway to create job prompt for policy/delegate
            await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Paused, "Waiting for user input");
            await _uiService.LaunchJobPromptAndAwaitResultAsync(job.Id);
            if (!job.IsCanceled && job.NeedsDelegatePrompt) {
                if (job.Delegates?.Any() == true) {
                    // Identifiers are joined with single spaces; delegates "a" and "b" give "a b".
                    job.VpsxAttributes["DELEGATE"] = string.Join(' ', job.Delegates.Select(d => d.Identifier));
                    _logger.WithProperty("delegates", job.VpsxAttributes["DELEGATE"])
                        .LogDebug("Secure print delegates applied for job");
                }
                else {
                    // An empty value is still written when the delegate prompt ran, so the
                    // attribute always reflects the prompt's outcome.
                    job.VpsxAttributes["DELEGATE"] = string.Empty;
                    _logger.LogDebug("No secure print delegates assigned for job");
                }
            }

            if (!job.IsCanceled) {
                // A canceled job keeps the Paused status here; callers check IsCanceled and store
                // the job.
                await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Printing, "Submitting");
            }
        }

        /// <summary>
        /// Shows the error popup for a job in Error or UserIntervention status and waits for the
        /// user. Skipped when the popup limit is reached or an auto-retry loop is running.
        /// Exceptions are caught here and never reach HandleFailureAsync.
        /// </summary>
        private async Task DisplayErrorPromptIfNeededAsync(ManagedJob job) {
            try {
                if (job.Status != PrintJobStatus.Error && job.Status != PrintJobStatus.UserIntervention) {
                    _logger.LogTrace("Error display popup not required for current job status");
                    return;
                }

                // Handle error popup threshold count so that a user cannot indefinitely wait on a prompt
                var errorConfig = _printingConfig.CurrentValue?.Error?.PrintingErrorPopup
                    ?? new PrintingErrorPopupErrorConfiguration();
                if (errorConfig.DisplayPopupPrompt && job.ErrorPopupCount >= errorConfig.MaxErrorPopupCount) {
                    _logger.LogTrace("Maximum error display popups for this job have been met");
                    return;
                }

                // Don't allow a user error popup while in an auto retry loop - even if it's waiting on a retry interval
                // CRITICAL: would conflict with error popup retry logic, which only allows one retry at a time
                if (job.IsInAutoRetry) {
                    _logger.LogTrace("No error display popup allowed whenever a job is in auto retry");
                    return;
                }

                // The count rises before the popup shows, so MaxErrorPopupCount limits popups
                // shown, not popups answered.
                job.ErrorPopupCount++;
                // NeedsErrorPopup is true only while the prompt call is awaited.
                job.NeedsErrorPopup = true;
                await _uiService.LaunchJobPromptAndAwaitResultAsync(job.Id);
                job.NeedsErrorPopup = false;
            }
            catch (Exception ex) {
                // Don't wait on pending popup on unforeseen error
                job.ErrorPopupCount = 9999999;
                // Together with the large count above, this makes later calls return at the limit
                // check for any configured maximum below that count, so the job is not left
                // waiting on a failed popup.
                job.ExtendedStatusMessage = "Failed to process error display popup";
                job.NeedsErrorPopup = false;
                _logger.LogError(ex, "Failed to process error display popup");
            }
        }

        /// <summary>
        /// Runs under the job lock after a Gateway secure-release failure. With no DSR printers it
        /// fails with auto retry disabled. Otherwise it prepares the job without the Gateway check,
        /// shows the local release dialog, and submits unless the user canceled. No audit record is
        /// sent on this path.
        /// </summary>
        private async Task<JobSubmitResult> ProcessLocalReleaseFallbackAsync(ManagedJob job, CancellationToken cancellationToken = default) {
            _logger.LogInformation("Direct Secure Release failed - Falling back to local release");

            var dsrPrinters = await _systemServiceIpc.GetDsrPrintersAsync();

            if (!dsrPrinters.Any()) {
                _logger.LogError("No DSR managed printers available, setting job to error state");
                await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Error, "Error submitting print job", "No DSR managed printers available");
                return new JobSubmitResult(successful: false, message: "Error submitting print job", extendedMessage: "No DSR managed printers available", isGatewayError: false) {
                    DisableAutoRetry = true
                };
            }

            // A job already marked ready returns success at once, so the dialog follows directly.
            var readyResult = await EnsureJobIsPrintReadyAsync(job, isLocalRelease: true, cancellationToken);

            if (!readyResult.Successful) {
                return readyResult;
            }

            // The job stays Paused for as long as the local release dialog is open.
            await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Paused, "Waiting for user input");
            await _uiService.LaunchLocalReleaseDialogAndAwaitResultAsync(job.Id);

            if (job.IsCanceled) {
                _logger.LogInformation("Job canceled by the user");
                await _jobCache.UpdateJobAsync(job);
                return new JobSubmitResult(successful: false, message: "Canceled", extendedMessage: "Job canceled by the user");
            }

            _logger.LogInformation("Releasing job locally");

            await _jobCache.UpdateJobStatusAsync(job, PrintJobStatus.Printing, "Submitting");

            var result = await SubmitAsync(job, cancellationToken);

            return result;

        }

        /// <summary>
        /// Sends an audit record to the Gateway if configured and protocol is eligible.
        /// </summary>
        private async Task SubmitAuditRecordAsync(ManagedJob job) {
            var submitter = _auditSubmitter;
            var protocol = await _submitterLocator.GetProtocolAsync(job);
            // All four checks must pass. The && order skips the validator calls for an ineligible
            // protocol. Only IsValid is used; the out values are not read here.
            if (
              submitter.IsEligibleProtocol(protocol) &&
              _auditValidator.ValidateAuditClient(out var logType, AuditClient.PPM).IsValid &&
              _auditValidator.ValidateIsEnabled(out var enabled).IsValid &&
              _auditValidator.ValidateEndOnDate(out var endOn).IsValid
            ) {
                await _auditSubmitter.SubmitAsync(job);
            }
        }
    }
}
