/*
 * Manages Direct Secure Release jobs that are spooled on this machine. It requests a release
 * ticket from the Gateway for each spooled job. When a release event or a local release names a
 * printer, it opens the spool file through a HybridDecryptingStream keyed by the system service
 * certificate's RSA private key and sends it with the submitter that matches the printer's comm
 * type. Shared state lives in three repositories: job metadata with spool paths, printer
 * definitions built from release events, and local release tickets queued until
 * CompleteLocalReleaseJobsAsync posts them. After a successful release the job is optionally
 * copied into a new ticketed job (Print/Keep), then either retained with a new expiration or
 * finalized, which deletes the spool file and record and stops notification listening.
 * CheckForExpiredJobsAsync finalizes jobs past their expiration plus the configured additional
 * time, and keeps listening for the jobs that remain.
 */
using TALMEVIO.Gateway.API.Models.PrintServer;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using IdentityModel.Client;
using VpsxPrinterSslOptions = TALMEVIO.VPSX.VpsxPrinterSslOptions;
using VpsxPrinterOptions = TALMEVIO.VPSX.VpsxPrinterOptions;
using IGatewayClient = TALMEVIO.Gateway.API.Client.IGatewayClient;
using TALMEVIO.Extensions;
using TALMEVIO.Http;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.DSR;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Runtime;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;
using TALMEVIO.Security;
using TALMEVIO.Util;
using Microsoft.Extensions.Options;
using System.Security.Cryptography.X509Certificates;
using RuntimeInformationHelper = TALMEVIO.Util.RuntimeInformationHelper;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;

/// <summary>
/// Default implementation of a Direct Secure Release (DSR) job service for jobs managed locally.
/// This service manages the lifecycle of DSR jobs including ticket submission, spool file management,
/// and communication with the Gateway print server API.
/// </summary>
internal class DsrInteractionService : IDsrInteractionService
{
    /// <summary>
    /// Holds job metadata and spool file paths; jobs are looked up by ManagedJobId when a release
    /// arrives and removed in FinalizeJobAsync.
    /// </summary>
    private IDsrJobRepository _dsrJobRepository;
    private IDsrPrinterRepository _dsrPrinterRepository;
    private ILocalReleaseTicketRepository _localReleaseTicketRepository;
    /// <summary>
    /// Pass-through client used for ticket requests made in the current user's context.
    /// </summary>
    private IUserPassThruGatewayClient _gatewayClient;
    /// <summary>
    /// Client used for status reports, local release completion and Print/Keep ticket requests; for
    /// the ticket request the job's OWNER attribute is set as Username.
    /// </summary>
    private ISystemGatewayClient _gatewaySystemClient;
    /// <summary>
    /// The provider may return no listener; every use here checks for null before subscribing or
    /// unsubscribing.
    /// </summary>
    private IGatewayNotificationListenerProvider _notificationListenerProvider;
    private IGatewayDiscoveryCache _gatewayDiscoveryCache;
    /// <summary>
    /// SubmitJobAsync picks the first submitter whose Protocol matches the protocol mapped from the
    /// printer's comm type.
    /// </summary>
    private IEnumerable<IPrintSubmitter> _printSubmitters;
    /// <summary>
    /// Read through CurrentValue at each use, so every call sees the configuration current at that
    /// moment.
    /// </summary>
    private IOptionsMonitor<PrintingConfiguration> _printConfigMonitor;
    private ILogger<DsrInteractionService> _logger;
    /// <summary>
    /// Source of every timestamp: UTC for job processing, completion and expiration times, local
    /// time for printer definitions and Print/Keep creation times.
    /// </summary>
    private TimeProvider _timeProvider;

    /// <summary>
    /// Limit in bytes, not characters, applied to the ticket filename through TruncateString.
    /// </summary>
    private const int FilenameMaxLength = 255;
    /// <summary>
    /// Byte limit for the delegate list; it is also passed as maxStringLength when posting the
    /// ticket request.
    /// </summary>
    private const int DelegateMaxLength = 1024;

    /// <summary>
    /// Constructor to create a new DSR job service
    /// </summary>
    /// <param name="dsrJobRepository"></param>
    /// <param name="dsrPrinterRepository"></param>
    /// <param name="localReleaseTicketRepository"></param>
    /// <param name="gatewayClient"></param>
    /// <param name="gatewaySystemClient"></param>
    /// <param name="notificationListenerProvider"></param>
    /// <param name="gatewayDiscoveryCache"></param>
    /// <param name="printSubmitters"></param>
    /// <param name="printConfigMonitor"></param>
    /// <param name="logger"></param>
    /// <param name="timeProvider"></param>
    public DsrInteractionService(
        IDsrJobRepository dsrJobRepository,
        IDsrPrinterRepository dsrPrinterRepository,
        ILocalReleaseTicketRepository localReleaseTicketRepository,
        IUserPassThruGatewayClient gatewayClient,
        ISystemGatewayClient gatewaySystemClient,
        IGatewayNotificationListenerProvider notificationListenerProvider,
        IGatewayDiscoveryCache gatewayDiscoveryCache,
        IEnumerable<IPrintSubmitter> printSubmitters,
        IOptionsMonitor<PrintingConfiguration> printConfigMonitor,
        ILogger<DsrInteractionService> logger,
        TimeProvider timeProvider)
    {
        _dsrJobRepository = dsrJobRepository;
        _dsrPrinterRepository = dsrPrinterRepository;
        _localReleaseTicketRepository = localReleaseTicketRepository;
        _gatewayClient = gatewayClient;
        _gatewaySystemClient = gatewaySystemClient;
        _notificationListenerProvider = notificationListenerProvider;
        _gatewayDiscoveryCache = gatewayDiscoveryCache;
        _printSubmitters = printSubmitters;
        _printConfigMonitor = printConfigMonitor;
        _logger = logger;
        _timeProvider = timeProvider;
    }

    /// <summary>
    /// Submit a Direct Secure Release job using the identity of the current user context.
    /// </summary>
    /// <param name="job"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public Task<SubmitDirectSecureReleaseResult> SubmitDirectSecureReleaseJobAsync(ManagedJob job, 
        CancellationToken cancellationToken = default)
    {
        // Always passes true, so the ticket goes through the user pass-through client and Username
        // is not set from the OWNER attribute.
        return SubmitDirectSecureReleaseJobInternalAsync(job, cancellationToken, true);
    }

    /// <summary>
    /// Process a print release request
    /// </summary>
    /// <param name="id"></param>
    /// <param name="request"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentException"></exception>
    public async Task ProcessReleaseRequestAsync(string id, SecurePrintJobReleaseEvent request)
    {
        // PersonalQ and Server are part of the ManagedJobId used to look up every released job, so
        // a request without them is rejected before any reporting starts.
        if (request == null || string.IsNullOrEmpty(request.PersonalQ) || string.IsNullOrEmpty(request.Server))
        {
            throw new ArgumentException("Missing required data in job release request");
        }

        // These properties are attached to every log entry until the scope is disposed in the
        // outer finally block.
        var logScope = _logger.WithProperty("personalq", request.PersonalQ)
            .WithProperty("jobs", request.Jobs?.Select(x => x.GlobalId))
            .WithProperty("server", request.Server)
            .WithProperty("printer", request.Printer)
            .WithProperty("printerHost", request.PrinterHost)
            .WithProperty("printerPort", request.PrinterPort)
            .WithProperty("printerType", request.CommType)
            .WithProperty("sendPeriodicStatus", request.SendPeriodicStatus)
            .BeginScope();

        try
        {
            // An empty job list returns before a reporter exists, so no status report is sent for
            // this release.
            if (request.Jobs == null || !request.Jobs.Any())
            {
                _logger.LogError("No jobs received");
                return;
            }

            ManagedPrinter printer = null;
            try
            {
                // A failure here is logged and not rethrown; printer stays null and
                // ReleaseJobAsync then reports every job as temporaryError with code noPrinter, so
                // each job still gets a status.
                printer = await GetTargetPrinterAsync(request);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to create target printer definition for Direct Secure Release");
            }

            // The reporter accumulates per-job statuses for this release id and sends them through
            // the system client.
            var reporter = new DsrStatusReporter(_gatewaySystemClient, _logger, id, request);
            var failed = false;

            try
            {
                // Uses the configured DSR StatusInterval, falling back to the default when the
                // configuration or its DSR section is null.
                if (request.SendPeriodicStatus)
                {
                    reporter.StartPeriodicReports(_printConfigMonitor.CurrentValue?.DSR?.StatusInterval 
                                                  ?? DsrConfiguration.Defaults.StatusInterval);
                }

                foreach (var job in request.Jobs)
                {
                    // Each job is marked as submitting before its print attempt, so periodic
                    // reports show which job is in progress.
                    await reporter.UpdateJobAsync(new DirectSecureReleaseStatusReportJob
                    {
                        GlobalId = job.GlobalId,
                        Status = "submitting"
                    });

                    // ReleaseJobAsync turns most failures into status objects, so one bad job does
                    // not stop the loop; only an exception escaping it ends the loop early.
                    var reportResult = await ReleaseJobAsync(printer, request, job);
                    await reporter.UpdateJobAsync(reportResult);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to release Direct Secure Release jobs");
                // Jobs after the one that threw are never attempted; the flag marks them failed
                // below.
                failed = true;
            }
            finally
            {
                // Stopped in finally so periodic reporting ends even when the loop throws, and
                // before the final report is sent.
                if (request.SendPeriodicStatus)
                {
                    await reporter.StopPeriodicReportsAsync();
                }
            }

            if (failed)
            {
                // Only jobs without a final status are marked failed, and only when the loop
                // threw.
                await reporter.SetIncompleteJobsAsFailedAsync();
            }

            // The final report is sent on both the success and the failure path.
            await reporter.SendReportAsync();
        }
        finally
        {
            logScope?.Dispose();
        }
    }

    /// <summary>
    /// Submit a request for a Local Release Direct Secure Release job
    /// </summary>
    /// <param name="job"></param>
    /// <param name="printer"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<SubmitDirectSecureReleaseResult> SubmitLocalReleaseJobAsync(ManagedJob job, ManagedPrinter printer, 
        CancellationToken cancellationToken = default)
    {
        var jobLogScope = _logger.WithProperty("jobId", job.Id)
            .BeginScope();

        try
        {
            _logger.LogInformation("Attempting local print of Direct Secure Release job");

            // The printer comes from the caller here, whereas the release-event path builds it
            // from the event.
            job.Printer = printer;
            // ProcessingTime later becomes StartedTime on the local release ticket.
            job.ProcessingTime = _timeProvider.GetUtcNow();

            try
            {
                // Saved before printing so the printer assignment and processing time are stored
                // even if submission fails.
                await _dsrJobRepository.AddOrUpdateAsync(job);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to save updated DSR job metadata");
                // A metadata save failure is reported with the FailedToStoreSpoolFile error code.
                return SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.FailedToStoreSpoolFile,
                    "Failed to save updated DSR job metadata");
            }

            // The caller's token is passed, so cancelling stops the retry loop; the release-event
            // path submits without a token.
            var submitResult = await SubmitJobAsync(job, cancellationToken);
            // Any unsuccessful result, including "Canceled" and unsupported comm types, becomes
            // FailedToSubmitTicket.
            if (!submitResult.Successful)
            {
                _logger.WithProperty("errorDescription", submitResult.Message).LogError("Failed to submit DSR job to printer");
                return SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.FailedToSubmitTicket,
                    "Failed to submit DSR job to printer");
            }

            // CompletedTime becomes PrintedTime on the local release ticket.
            job.CompletedTime = _timeProvider.GetUtcNow();

            // Must run before FinalizeJobAsync: the ticket reads the spool file size from
            // job.Infile, which finalization deletes and clears.
            await StoreLocalReleaseTicketAsync(job);
            // Local release always finalizes the job; there is no Print/Keep or retain branch on
            // this path.
            await FinalizeJobAsync(job);

            _logger.LogInformation("Local Release job processing completed");
            return SubmitDirectSecureReleaseResult.Success();
        }
        finally
        {
            jobLogScope?.Dispose();
        }
    }

    /// <summary>
    /// Cancel a Direct Secure Release job
    /// </summary>
    /// <param name="id"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task<bool> CancelDirectSecureReleaseJobAsync(ManagedJobId id, CancellationToken cancellationToken = default)
    {
        var job = await _dsrJobRepository.GetByIdAsync(id);
        if (job is null)
        {
            _logger.WithProperty("id", id.ToString()).LogWarning("No matching job found with ID");
            return false;
        }

        // Cancelling deletes the spool file and job record and stops listening for the job;
        // nothing is sent to the Gateway here.
        await FinalizeJobAsync(job);
        // Returns true even when the deletions failed, because FinalizeJobAsync logs and swallows
        // those errors.
        return true;
    }

    /// <summary>
    /// Check for Direct Secure Release jobs that have expired
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    public async Task CheckForExpiredJobsAsync(CancellationToken cancellationToken = default)
    {
        // Fetched once up front; a null listener still lets expired jobs be finalized below.
        var notificationListener = await _notificationListenerProvider.GetNotificationListenerAsync();

        var jobs = (await _dsrJobRepository.GetAllAsync()).ToList();

        // With no stored jobs the listener is told that the whole "dsr" topic no longer needs
        // listening.
        if (jobs.Count == 0)
        {
            _logger.LogTrace("No pending Direct Secure Release jobs");
            if (notificationListener != null) await notificationListener.ListeningCanStopAsync("dsr");
            return;
        }

        var currentTime = _timeProvider.GetUtcNow();
        var expiredJobs = new List<ManagedJob>();
        // Optional grace period added to every expiration; when null the stored expiration is used
        // as is.
        var additionalTime = _printConfigMonitor.CurrentValue?.DSR?.AdditionalTime;

        foreach (var job in jobs)
        {
            // Jobs without an expiration are never expired here; they stay until released or
            // cancelled.
            if (job.ExpirationTime is null) continue;

            DateTimeOffset expirationTime = job.ExpirationTime.Value;
            if (additionalTime != null)
            {
                // Example: an expiration of 10:00 with AdditionalTime of 30 minutes gives 10:30,
                // so the job is kept at 10:29 and expired from 10:30 on.
                expirationTime = expirationTime.Add(additionalTime.Value);
            }

            // The comparison is inclusive, so a job exactly at its effective expiration is
            // expired.
            if (expirationTime <= currentTime)
            {
                expiredJobs.Add(job);
            }
        }

        // Expired jobs are collected first and finalized in a second pass because removing from
        // jobs while enumerating it would throw.
        foreach (var job in expiredJobs)
        {
            try
            {
                _logger.WithProperty("id", job.Id.ToString())
                    .WithProperty("expirationTime", job.ExpirationTime)
                    .WithProperty("additionalTime", additionalTime)
                    .LogInformation("Direct Secure Release job expired");
                await FinalizeJobAsync(job);
            }
            catch (Exception ex)
            {
                // A failure for one job is logged and the loop moves on to the rest.
                _logger.LogError(ex, "Failed to finalize Direct Secure Release job");
            }
            finally
            {
                // Removed in finally, so even a job whose finalization failed drops out of the
                // outstanding list used below.
                jobs.Remove(job);
            }
        }

        if (jobs.Count == 0)
        {
            if (notificationListener != null) await notificationListener.ListeningCanStopAsync("dsr");
            return;
        }

        _logger.WithProperty("dsrJobCount", jobs.Count)
            .WithProperty("dsrJobs", jobs.Select(j => j.Id.ToString()))
            .LogTrace("Direct Secure Release jobs still outstanding");

        // Without a listener the remaining jobs stay stored, but nothing subscribes to release
        // notifications for them.
        if (notificationListener == null)
        {
            _logger.LogWarning("No Gateway notification transport configured - Cannot listen for Direct Secure Release notifications");
            return;
        }

        // Each remaining job is subscribed until its effective expiration, or with null when the
        // job has no expiration.
        foreach (var job in jobs)
        {
            var expirationTime = job.ExpirationTime;
            if (expirationTime != null && additionalTime != null)
            {
                expirationTime = expirationTime.Value.Add(additionalTime.Value);
            }
            await notificationListener.EnsureListeningAsync("dsr", job.Id.ToString(), expirationTime);
        }
    }

    /// <summary>
    /// Complete all pending Local Release Direct Secure Release jobs
    /// </summary>
    /// <param name="cancellationToken"></param>
    public async Task CompleteLocalReleaseJobsAsync(CancellationToken cancellationToken)
    {
        var tickets = (await _localReleaseTicketRepository.GetAllAsync()).ToList();

        DiscoveryDocumentResponse discoveryDocument;
        try
        {
            // A socket-level failure while fetching the discovery document ends the run and leaves
            // every ticket stored for a later attempt.
            discoveryDocument = await _gatewayDiscoveryCache.GetAsync();
        }
        catch (HttpRequestException ex) when (ex.InnerException is SocketException)
        {
            _logger.LogError(ex, "Local Release could not communicate with the Gateway - Jobs will remain for later transmission if possible");
            return;
        }

        // Each ticket is posted and then deleted; an exception from the post escapes the loop, so
        // that ticket and the later ones stay stored while earlier ones are already gone.
        foreach (var ticket in tickets)
        {
            ticket.GetJobSize = false;
            var request = new LocalReleaseCompleteRequest
            {
                Ticket = ticket
            };

            // This runs in the background loop, with no user request whose token could be passed
            // on, so it goes with the system client, as the release status reports do.
            var response = await _gatewaySystemClient.PostObjectAsync<LocalReleaseCompleteRequest, LocalReleaseTicket>("/api/printServer/dsr/localRelease/complete", 
                request, cancellationToken: cancellationToken);
            // A ticket is deleted only after its post has returned without throwing.
            await _localReleaseTicketRepository.DeleteAsync(ticket);
        }
    }

    /// <summary>
    /// On success, mutates the job: GlobalId and JobId take the ticket's global id, and
    /// ExpirationTime and RetainTime come from the ticket. Validation problems and any exception
    /// become Fail results instead of propagating.
    /// </summary>
    private async Task<SubmitDirectSecureReleaseResult> SubmitDirectSecureReleaseJobInternalAsync(ManagedJob job,
        CancellationToken cancellationToken = default, bool sendAsUser = true)
    {
        // JobId, Bucket and PrinterName are required; PrinterName becomes the ticket's PersonalQ.
        if (string.IsNullOrEmpty(job.Id?.JobId) || string.IsNullOrEmpty(job.Id.PrinterId?.Bucket) ||
            string.IsNullOrEmpty(job.Id.PrinterId.PrinterName))
        {
            return SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.FailedToStoreSpoolFile,
                "Invalid job ID");
        }

        using var logScope = _logger.WithProperty("job", job.Id).BeginScope();

        _logger.LogInformation("Requesting Direct Secure Release ticket from server");

        try
        {
            // The user client carries the caller's context; the system client path sets Username
            // from the OWNER attribute instead.
            IGatewayClient client = sendAsUser ? _gatewayClient : _gatewaySystemClient;
            var ticketRequest = CreateTicketRequest(job);
            // The indexer throws when OWNER is absent; the catch below turns that into a
            // FailedToSubmitTicket result.
            if (!sendAsUser) ticketRequest.Username = job.VpsxAttributes["OWNER"];
            var ticket = await client.PostObjectAsync<DirectSecureReleaseTicketRequest, DirectSecureReleaseTicketResponse>("/api/printServer/dsr", ticketRequest,
                cancellationToken: cancellationToken, maxStringLength: DelegateMaxLength);

            // Without a global id the job cannot be matched to later release events, so this
            // counts as a failed submission.
            if (string.IsNullOrEmpty(ticket.GlobalId))
            {
                return SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.FailedToSubmitTicket,
                    "No global ID received for job", true);
            }

            job.GlobalId = ticket.GlobalId;
            // JobId is replaced by the global id, so a lookup built from a release event's
            // GlobalId can find this job.
            job.Id.JobId = job.GlobalId;

            if (ticket.QTime != 0)
            {
                // QTime is in hours: QTime 24 makes the job expire 24 hours from now, while 0
                // leaves any existing ExpirationTime unchanged.
                job.ExpirationTime = _timeProvider.GetUtcNow().AddHours(ticket.QTime);
            }

            // Always copied, including 0, which after printing selects finalization instead of
            // retention.
            job.RetainTime = ticket.Retain;

            _logger.WithProperty("globalId", ticket.GlobalId)
                .WithProperty("user", ticket.User)
                .WithProperty("deviceId", ticket.DeviceId)
                .WithProperty("personalQ", ticket.PersonalQ)
                .WithProperty("qTime", ticket.QTime)
                .WithProperty("retain", ticket.Retain)
                .LogInformation("Received Direct Secure Release ticket");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to submit Direct Secure Release ticket request");
            return SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.FailedToSubmitTicket,
                "Failed to submit Direct Secure Release ticket request - " + ex.Message, true);
        }

        return SubmitDirectSecureReleaseResult.Success();
    }

    /// <summary>
    /// Each VPSX attribute overrides the matching job property when present and parseable,
    /// otherwise the job value is used. Example: COPIES "3" gives 3, while COPIES "abc" or no
    /// COPIES gives job.Copies.
    /// </summary>
    private DirectSecureReleaseTicketRequest CreateTicketRequest(ManagedJob job)
    {
        // Null attributes are treated as an empty map, so every lookup falls back to the job's own
        // properties.
        var vpsxAttributes = job.VpsxAttributes ?? new Dictionary<string, string>();

        // FILENAME is preferred over the job's Document name, and both are truncated to the
        // filename byte limit.
        var ticket = new DirectSecureReleaseTicketRequest
        {
            PersonalQ = job.Id.PrinterId.PrinterName,
            Filename = vpsxAttributes.TryGetValue("FILENAME", out var fileName) 
                ? TruncateString("filename", fileName, FilenameMaxLength) 
                : TruncateString("filename", job.Document, FilenameMaxLength),
            Copies = vpsxAttributes.TryGetValue("COPIES", out var copies) && int.TryParse(copies, out var copiesInt)
                ? copiesInt
                : job.Copies,
            Pages = vpsxAttributes.TryGetValue("PAGES", out var pages) && int.TryParse(pages, out var pagesInt) ? pagesInt : job.Pages,
            IsColor = vpsxAttributes.TryGetValue("COLOR", out var color) && color.TryParse(out var colorBool) ? colorBool : job.IsColor,
            IsDuplex = vpsxAttributes.TryGetValue("DUPLEX", out var duplex) && duplex.TryParse(out var duplexBool) ? duplexBool : job.IsDuplex,
            PageSize = vpsxAttributes.TryGetValue("PAPERSIZE", out var paperSize) && !string.IsNullOrEmpty(paperSize)
                ? paperSize
                : job.PaperSize,
            Bytes = vpsxAttributes.TryGetValue("BYTES", out var bytes) && long.TryParse(bytes, out var bytesLong)
                ? bytesLong
                : job.FileSize,
            DataType = job.PDLMetadata?.PDLType.ToString()!,
            PpmVersion = VersionHelper.ShortVersionString,
            OsType = RuntimeInformationHelper.OsShortName,
            OsVersion = RuntimeInformationHelper.FriendlyNameAndVersion,
        };

        // Delegates is set only for a non-empty DELEGATE attribute and is cut to the delegate byte
        // limit.
        if (vpsxAttributes.TryGetValue("DELEGATE", out var delegates) && !string.IsNullOrEmpty(delegates))
        {
            ticket.Delegates = TruncateString("delegates", delegates, DelegateMaxLength);
        }

        // QTIME and RETAIN are sent only when they parse as integers; otherwise those fields are
        // left unset.
        if (vpsxAttributes.TryGetValue("QTIME", out var qTime) && int.TryParse(qTime, out var qTimeInt))
        {
            ticket.QueueTime = qTimeInt;
        }

        if (vpsxAttributes.TryGetValue("RETAIN", out var retain) && int.TryParse(retain, out var retainInt))
        {
            ticket.RetainTime = retainInt;
        }

        return ticket;
    }

    /// <summary>
    /// Cuts the string to at most len bytes and logs a warning with both versions when anything was
    /// removed; null passes through as null.
    /// </summary>
    private string TruncateString(string attr, string str, int len)
    {
        if (str == null) return null;

        var truncated = str.TruncateToByteLength(len);
        // A string that already fits keeps its character count, so no warning is logged; any
        // removed character makes the counts differ.
        if (str.Length != truncated?.Length)
        {
            _logger.WithProperty("originalString", str)
                .WithProperty("truncatedString", truncated)
                .WithProperty("maxLengthInBytes", len)
                .LogWarning("Truncated DSR ticket attribute to maximum allowed bytes");
        }

        return truncated;
    }

    /// <summary>
    /// Returns a status for the reporter rather than throwing: temporaryError for a missing
    /// printer, save or submit failure, and failed only when no job matches. Steps after a
    /// successful print are not wrapped here, so their exceptions reach the caller's loop.
    /// </summary>
    private async Task<DirectSecureReleaseStatusReportJob> ReleaseJobAsync(ManagedPrinter? printer, SecurePrintJobReleaseEvent request,
        SecurePrintReleasedJob releasedJob)
    {
        if (printer is null)
        {
            return new DirectSecureReleaseStatusReportJob
            {
                GlobalId = releasedJob.GlobalId,
                Status = "temporaryError",
                ErrorCode = "noPrinter",
                ErrorDescription = "Failed to create target printer definition"
            };
        }

        var logScope = _logger.WithProperty("globalId", releasedJob.GlobalId).BeginScope();

        try
        {
            _logger.LogInformation("Attempting print of Direct Secure Release job");

            // The lookup key is the release's server, personal queue and the released global id.
            var managedJobId = new ManagedJobId(request.Server, request.PersonalQ, releasedJob.GlobalId);
            var job = await _dsrJobRepository.GetByIdAsync(managedJobId);
            // A missing job is reported as failed rather than temporaryError.
            if (job == null)
            {
                _logger.LogError("No matching DSR job found");
                return new DirectSecureReleaseStatusReportJob
                {
                    GlobalId = releasedJob.GlobalId,
                    Status = "failed",
                    ErrorCode = "jobNotFound",
                    ErrorDescription = "No job found matching GlobalId"
                };
            }

            // Add some provided information to the job
            job.Printer = printer;
            job.ProcessingTime = _timeProvider.GetUtcNow();

            // A retain override from the release event replaces the ticket's retain hours and
            // therefore decides whether the job is retained or finalized below.
            if (request.OverridingAttrs?.Retain != null)
            {
                _logger.WithProperty("retain", request.OverridingAttrs.Retain.Value)
                    .LogInformation("Using retain time override for DSR job");
                job.RetainTime = request.OverridingAttrs.Retain.Value;
            }

            try
            {
                // Saved before printing so the printer assignment, processing time and retain
                // override are stored even if printing fails.
                await _dsrJobRepository.AddOrUpdateAsync(job);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to save updated DSR job metadata");
                return new DirectSecureReleaseStatusReportJob
                {
                    GlobalId = releasedJob.GlobalId,
                    Status = "temporaryError",
                    ErrorCode = "ppmError",
                    ErrorDescription = "Failed to save DSR job metadata"
                };
            }

            JobSubmitResult submitResult;

            try
            {
                // No cancellation token is passed, so retries continue until success, a
                // non-retryable result or a non-positive retry interval.
                submitResult = await SubmitJobAsync(job);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to submit DSR job");
                return new DirectSecureReleaseStatusReportJob
                {
                    GlobalId = releasedJob.GlobalId,
                    Status = "temporaryError",
                    ErrorCode = "printFailed",
                    ErrorDescription = "Failed to submit DSR job to printer"
                };
            }

            if (!submitResult.Successful)
            {
                _logger.WithProperty("errorDescription", submitResult.Message).LogError("Failed to submit DSR job to printer");
                return new DirectSecureReleaseStatusReportJob
                {
                    GlobalId = job.GlobalId,
                    Status = "temporaryError",
                    ErrorCode = "printFailed",
                    ErrorDescription = submitResult.Message
                };
            }

            _logger.LogInformation("DSR job submitted successfully to printer");

            job.CompletedTime = _timeProvider.GetUtcNow();
            // The size is read before Print/Keep and finalization, because both may move or delete
            // the spool file.
            var size = new FileInfo(job.Infile).Length;

            // Handle retain or print & keep if requested
            if (request.PrintKeep)
            {
                // Runs before retain or finalize: with RetainTime 0 it moves the spool file away,
                // otherwise it copies it and leaves the original for retention.
                await ProcessPrintKeepAsync(job);
            }

            // RetainTime is in hours; a nonzero value keeps the job record and spool file until
            // the new expiration.
            if (job.RetainTime != 0)
            {
                await RetainPrintedJobAsync(job);
            }
            else
            {
                await FinalizeJobAsync(job);
            }

            _logger.LogInformation("Direct Secure Release job processing completed");

            // Pages, duplex and color come from the job's metadata; bytes come from the spool file
            // size.
            return new DirectSecureReleaseStatusReportJob
            {
                GlobalId = releasedJob.GlobalId,
                Status = "completed",
                PrintedBytes = size,
                PrintedPages = job.Pages,
                PrintedDuplex = job.IsDuplex,
                PrintedColor = job.IsColor
            };
        }
        finally
        {
            logScope?.Dispose();
        }
    }

    /// <summary>
    /// Builds an unmanaged direct printer purely from the release event and saves it; no stored
    /// printer definition is consulted.
    /// </summary>
    private async Task<ManagedPrinter> GetTargetPrinterAsync(SecurePrintJobReleaseEvent request)
    {
        var printerId = new ManagedPrinterId(request.Server, request.Printer);
        var now = _timeProvider.GetLocalNow();

        // SslOpts and PrinterOpts are cast to VPSX flag enums: VerifyPrinterPeer turns on peer
        // verification, and NoStatus turns off the status check before printing.
        var printer = new ManagedPrinter
        {
            Id = printerId,
            PrinterIsDirect = true,
            PrinterCommType = request.CommType,
            PrinterTcpHost = request.PrinterHost,
            PrinterTcpPort = request.PrinterPort,
            PrinterTcpQueue = request.RemoteQueue,
            PrinterTcpFamily = request.TcpFamily,
            IsManaged = false,
            IsPeerVerificationEnabled = ((VpsxPrinterSslOptions)request.SslOpts).HasFlag(VpsxPrinterSslOptions.VerifyPrinterPeer),
            CheckStatusBeforePrinting = !((VpsxPrinterOptions)request.PrinterOpts).HasFlag(VpsxPrinterOptions.NoStatus),
            IsSnmpEnabled = request.SnmpInfo?.Enabled ?? false,
            LastUpdateTime = now,
            Creator = Environment.UserName,
            LastAttemptedUpdateTime = now,
            OriginalInstallTime = now,
            VpsxPrinterName = request.Printer,
            SnmpConfig = request.SnmpInfo?.ToSnmpConfig()
        };

        // A save failure throws to ProcessReleaseRequestAsync, which then continues with no
        // printer.
        await _dsrPrinterRepository.AddOrUpdateAsync(printer);

        return printer;
    }

    /// <summary>
    /// Maps the comm type to a protocol, finds the submitter, loads the service certificate's
    /// private key, then submits the decrypted spool file in a loop until success, a non-retryable
    /// result, a disabled retry or cancellation.
    /// </summary>
    private async Task<JobSubmitResult> SubmitJobAsync(ManagedJob job, 
        CancellationToken cancellationToken = default)
    {
        // Example: "TCPIP/PJL" maps to DirectIP, both "TCPIP/LPD" and "TCPIP/LPR" map to
        // DirectLPR, and any other value, including null, yields no protocol.
        var protocol = job.Printer.PrinterCommType switch
        {
            "TCPIP/LPD" => PrintProtocol.DirectLPR,
            "TCPIP/LPR" => PrintProtocol.DirectLPR,
            "TCPIP/SOCK" => PrintProtocol.DirectIP,
            "TCPIP/PJL" => PrintProtocol.DirectIP,
            "TCPIP/SECURE" => PrintProtocol.DirectIP,
            "TCPIP/ZPL" => PrintProtocol.DirectIP,
            "TCPIP/IPP" => PrintProtocol.DirectIPP,
            "TCPIP/IPPS" => PrintProtocol.DirectIPPS,
            _ => (PrintProtocol?)null
        };
        if (protocol is null)
        {
            return new JobSubmitResult(false, "Printer Comm Type is not supported for Direct Secure Release");
        }

        var submitter = _printSubmitters.FirstOrDefault(s => protocol == s.Protocol);
        // A missing submitter throws rather than returning a result; ReleaseJobAsync reports it as
        // printFailed, while SubmitLocalReleaseJobAsync lets it propagate.
        if (submitter == null)
            throw new ArgumentException("Could not locate print submitter for Direct Secure Release");

        // The certificate is disposed when the method returns, so the private key is used only
        // inside this method.
        using var cert = ServiceCertificateHelper.GetSystemServiceCertificate();
        if (cert == null)
        {
            return new JobSubmitResult(false, "Failed to submit job - unable to locate system service certificate");
        }

        var privateKey = cert.GetRSAPrivateKey();
        if (privateKey == null)
        {
            return new JobSubmitResult(false, "Failed to submit job - system service certificate does not contain a valid private key for data protection");
        }

        // Used only in log output; attempts are limited by cancellation, the retryable check and
        // the retry interval, not by this count.
        var retries = 0;

        // Cancellation is checked only between attempts; a cancel during Task.Delay throws instead
        // of returning "Canceled".
        while (!cancellationToken.IsCancellationRequested)
        {
            // The file is reopened on every attempt, so each retry decrypts from the start of the
            // spool file.
            await using (var fs = new FileStream(job.Infile, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
            await using (var decryptingStream = new HybridDecryptingStream(privateKey, fs))
            {
                // Hand off to the common internal function to submit the job to the destination
                var submitResult = await submitter.SubmitAsync(decryptingStream, job, cancellationToken);
                if (submitResult.Successful) return submitResult;

                if (!IsRetryable(submitResult))
                {
                    _logger.WithProperty("resultMessage", submitResult.Message)
                        .WithProperty("jobStatus", job.Status)
                        .WithProperty("jobStatusMessage", job.StatusMessage)
                        .LogWarning("Failed Direct Secure Release job submission is not retryable");
                    return submitResult;
                }

                // Retry to submit job after a period of time
                var config = _printConfigMonitor.CurrentValue ?? new PrintingConfiguration();
                // The interval may depend on the job; zero or negative disables retrying and
                // returns the last failure.
                var interval = config.GetRetryInterval(job);
                if (interval.TotalSeconds <= 0) // No retry
                {
                    _logger.LogWarning("Skipping retry of failed Direct Secure Release job due to configured retry interval");
                    return submitResult;
                }

                _logger.WithProperty("jobStatus", job.Status)
                    .WithProperty("jobStatusMessage", job.StatusMessage)
                    .WithProperty("interval", interval)
                    .LogInformation("Waiting to retry failed Direct Secure Release job submission");

                await Task.Delay(interval, cancellationToken);

                retries++;
                _logger.WithProperty("retryCount", retries)
                    .LogInformation("Retrying failed Direct Secure Release job submission");
            }
        }

        // Reached only when the token is cancelled before an attempt starts.
        return new JobSubmitResult(false, "Canceled");
    }

    /// <summary>
    /// Only these two exact messages are retryable; any other message, including null, ends the
    /// retry loop.
    /// </summary>
    private static bool IsRetryable(JobSubmitResult result)
    {
        return result.Message switch
        {
            "Printer busy" => true,
            "Not accepting jobs" => true,
            _ => false
        };
    }

    /// <summary>
    /// Best-effort cleanup: spool file deletion and record deletion each log and swallow their
    /// errors, then listening stops for this job id when a listener exists.
    /// </summary>
    private async Task FinalizeJobAsync(ManagedJob job)
    {
        using var scope = _logger.WithProperty("id", job.Id.ToString())
            .WithProperty("spoolFile", job.Infile)
            .BeginScope();

        try
        {
            // A recorded path whose file is missing gets a warning; an empty path is skipped
            // silently.
            if (!string.IsNullOrEmpty(job.Infile) && File.Exists(job.Infile))
            {
                _logger.LogInformation("Deleting Direct Secure Release spool file");
                File.Delete(job.Infile);
                // Cleared after deleting; the record holding it is deleted next.
                job.Infile = null;
            }
            else if (!string.IsNullOrEmpty(job.Infile))
            {
                _logger.LogWarning("No spool file to delete for Direct Secure Release job");
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to delete Direct Secure Release spool file");
        }

        try
        {
            _logger.LogInformation("Deleting Direct Secure Release job");
            await _dsrJobRepository.DeleteAsync(job, false);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to delete Direct Secure Release job");
        }

        var notificationListener = await _notificationListenerProvider.GetNotificationListenerAsync();
        if (notificationListener != null)
            await notificationListener.ListeningCanStopAsync("dsr", job.Id.ToString());
    }

    /// <summary>
    /// Clones the printed job, requests a new ticket for the clone, moves or copies the spool file
    /// to it, saves it and subscribes to its notifications. Every failure is logged and returns, so
    /// the original release result is unaffected.
    /// </summary>
    private async Task ProcessPrintKeepAsync(ManagedJob job)
    {
        using var logScope = _logger.WithProperty("id", job.Id.ToString())
            .WithProperty("infile", job.Infile)
            .BeginScope();

        try
        {
            var newJob = job.CloneForDirectSecureRelease();
            // The clone waits paused for a later release.
            newJob.Status = PrintJobStatus.Paused;
            newJob.StatusMessage = "Waiting";
            newJob.CreationTime = _timeProvider.GetLocalNow();

            // Sent through the system client, so the request's Username is taken from the OWNER
            // attribute; no cancellation token is passed.
            var submitResult = await SubmitDirectSecureReleaseJobInternalAsync(newJob, sendAsUser: false);
            // Checked before any file is touched, so the original spool file is unchanged when the
            // ticket request fails.
            if (submitResult.Error != null)
            {
                _logger.WithProperty("error", submitResult.Error)
                    .WithProperty("errorMessage", submitResult.ErrorMessage)
                    .LogError("Failed to submit new ticket for Print/Keep of Direct Secure Release job");
                return;
            }

            // The path is derived from the clone's id, whose JobId now holds the new global id.
            newJob.Infile = _dsrJobRepository.GetSpoolFilePath(newJob.Id);
            using (_logger.WithProperty("newId", newJob.Id.ToString())
                       .WithProperty("newInfile", newJob.Infile)
                       .BeginScope())
            {
                try
                {
                    // With RetainTime 0 the original is finalized next, so the file is moved;
                    // clearing Infile makes FinalizeJobAsync skip deleting it.
                    if (job.RetainTime == 0)
                    {
                        // Move spool file to keep
                        File.Move(job.Infile, newJob.Infile);
                        job.Infile = null;
                    }
                    else
                    {
                        // Copy spool file to keep since we're retaining the original
                        File.Copy(job.Infile, newJob.Infile);
                    }
                }
                catch (Exception ex)
                {
                    // Returning here leaves the clone unsaved and unsubscribed.
                    _logger.LogError(ex, "Failed to copy spool file during Print/Keep processing of Direct Secure Release job");
                    return;
                }

                try
                {
                    await _dsrJobRepository.AddOrUpdateAsync(newJob);
                    _logger.LogInformation("Print/Keep processing completed successfully for Direct Secure Release job");
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Failed to save updated Direct Secure Release job during Print/Keep processing");
                    return;
                }

                // Start listening for events for the new job
                var expireTime = newJob.ExpirationTime;
                var additionalTime = _printConfigMonitor.CurrentValue?.DSR?.AdditionalTime;
                // Same effective-expiration rule as CheckForExpiredJobsAsync: expiration plus the
                // optional additional time.
                if (expireTime != null && additionalTime != null)
                {
                    expireTime = expireTime.Value.Add(additionalTime.Value);
                }
                var notificationListener = await _notificationListenerProvider.GetNotificationListenerAsync();
                if (notificationListener != null)
                    await notificationListener.EnsureListeningAsync("dsr", newJob.Id.ToString(), expireTime);
            }
        }
        catch (Exception ex)
        {
            // Catches anything not handled above, so Print/Keep errors never change the completed
            // status of the printed job.
            _logger.LogError(ex, "Failed to process Print/Keep of Direct Secure Release job");
        }
    }

    /// <summary>
    /// Example: RetainTime 48 at 09:00 UTC sets expiration two days later at 09:00 UTC;
    /// CheckForExpiredJobsAsync finalizes the job once that time plus any additional time has
    /// passed.
    /// </summary>
    private async Task RetainPrintedJobAsync(ManagedJob job)
    {
        var now = _timeProvider.GetUtcNow();
        job.ExpirationTime = now.AddHours(job.RetainTime);
        // The job record stays stored, now marked retained, until it expires.
        job.Status = PrintJobStatus.Retained;
        job.StatusMessage = "Delivered to printer";

        using var logScope = _logger.WithProperty("jobId", job.Id.ToString())
            .WithProperty("retain", job.RetainTime)
            .WithProperty("expirationTime", job.ExpirationTime)
            .BeginScope();

        try
        {
            _logger.LogTrace("Attempting retain of successfully released DSR job");
            await _dsrJobRepository.AddOrUpdateAsync(job);
            _logger.LogInformation("Retained successfully released DSR job");
        }
        catch (Exception ex)
        {
            // On a save failure the stored record keeps its previous expiration time; only the
            // in-memory job changed.
            _logger.LogError(ex, "Failed to retain successfully released DSR job - Job expiration time was unchanged");
        }
    }

    /// <summary>
    /// Records a locally printed job in the ticket repository so CompleteLocalReleaseJobsAsync can
    /// post it to the Gateway later.
    /// </summary>
    private async Task StoreLocalReleaseTicketAsync(ManagedJob job)
    {
        // OWNER is used only when UserName is empty; when it is absent, owner stays null.
        job.VpsxAttributes.TryGetValue("OWNER", out var owner);

        var repository = _localReleaseTicketRepository;
        // BytesPrinted reads the spool file, so it must still exist; PagesPrinted multiplies pages
        // by copies, so 5 pages with 2 copies gives 10. Missing processing or completion times
        // fall back to now.
        var ticket = new LocalReleaseTicket
        {
            GlobalId = job.GlobalId,
            Printer = job.Printer.VpsxPrinterName,
            PersonalQ = job.PrinterName,
            User = !string.IsNullOrEmpty(job.UserName) ? job.UserName : owner,
            BytesPrinted = (int)new FileInfo(job.Infile).Length,
            PagesPrinted = job.TotalPages * job.Copies,
            PrintedDuplex = job.IsDuplex,
            PrintedColor = job.IsColor,
            PrintedTime = job.CompletedTime ?? _timeProvider.GetUtcNow(),
            StartedTime = job.ProcessingTime ?? _timeProvider.GetUtcNow()
        };

        await repository.AddOrUpdateAsync(ticket);
    }
}
