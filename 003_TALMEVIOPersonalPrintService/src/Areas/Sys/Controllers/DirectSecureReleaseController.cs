/*
 * Receives Direct Secure Release jobs from the Gateway as a multipart request: a JSON ManagedJob
 * followed by the print content. It encrypts the content into a temporary spool file and submits
 * the job through the DSR interaction service. It then moves the file to the spool path for the
 * job's current ID, saves the job metadata and starts a notification listener that expires with
 * the job. Failures up to and including the move delete the temporary file before an error result
 * is returned. The other actions cancel a job, list stored jobs for one printer or for all
 * printers filtered by the OWNER attribute, and submit a stored job for local release to a printer
 * given in the body.
 */
using System.Text.Json;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.DSR;
using TALMEVIO.Security;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

/// <summary>
/// Handles operations for Direct Secure Release printing.
/// </summary>
[Area("system")]
[Route("api/[area]/dsr")]
[ApiController]
[Authorize(Policy = "defaultPolicy")]
public class DirectSecureReleaseController : Controller
{
    private readonly IDsrInteractionService _interactionService;
    private readonly IDsrJobRepository _jobRepository;
    /// <summary>
    /// Every registered listener is injected, and PostAsync picks the one whose Method matches the
    /// job's NotificationMethod.
    /// </summary>
    private readonly IEnumerable<IGatewayNotificationListener> _notificationListeners;
    /// <summary>
    /// CurrentValue is read on each request, so a changed DSR AdditionalTime applies to the next
    /// job without a restart.
    /// </summary>
    private readonly IOptionsMonitor<PrintingConfiguration> _printConfigMonitor;
    private readonly ILogger<DirectSecureReleaseController> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="DirectSecureReleaseController"/> class.
    /// </summary>
    /// <param name="interactionService">Service for DSR interactions.</param>
    /// <param name="jobRepository">Repository for DSR jobs.</param>
    /// <param name="listeners">Notification listeners.</param>
    /// <param name="printConfigMonitor">Monitor for printing configuration.</param>
    /// <param name="logger">Logger for the controller.</param>
    public DirectSecureReleaseController(IDsrInteractionService interactionService, IDsrJobRepository jobRepository, IEnumerable<IGatewayNotificationListener> listeners, IOptionsMonitor<PrintingConfiguration> printConfigMonitor, ILogger<DirectSecureReleaseController> logger)
    {
        _interactionService = interactionService;
        _jobRepository = jobRepository;
        _notificationListeners = listeners;
        _printConfigMonitor = printConfigMonitor;
        _logger = logger;
    }

    /// <summary>
    /// Handles requests to store new DSR jobs.
    /// </summary>
    [HttpPost]
    [DisableRequestSizeLimit]
    [Authorize(AuthenticationSchemes = "Gateway")]
    public async Task<IActionResult> PostAsync()
    {
        // The boundary comes from the request's Content-Type header. A request without one cannot
        // be split into sections and is rejected before the body is read.
        var boundary = Request.GetMultipartBoundary();
        if (string.IsNullOrEmpty(boundary))
        {
            return BadRequest(SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.InvalidJob,
                "No boundary specified in Content-Type", false));
        }
        
        // Sections are read strictly in order, so the JSON job must come first and the print
        // content second.
        var reader = new MultipartReader(boundary, Request.Body);

        ManagedJob? job;
        _logger.LogTrace("Reading JSON portion of Gateway DSR job data");
        try
        {
            var section = await reader.ReadNextSectionAsync(HttpContext.RequestAborted);
            if (section == null)
            {
                return BadRequest(SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.InvalidJob,
                    "No job specified in request", false));
            }
            
            // This is an exact string comparison, so a section typed as "application/json;
            // charset=utf-8" is rejected as well.
            if (!"application/json".Equals(section.ContentType))
            {
                return BadRequest(SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.InvalidJob,
                    "Invalid content type in request", false));
            }

            // Uses the same serializer options as the service's IPC layer, so property naming must
            // match what that layer expects.
            job = await JsonSerializer.DeserializeAsync<ManagedJob>(section.Body,
                SystemServiceIpc.IpcSerializerOptions, HttpContext.RequestAborted);
            // A job is accepted only with an Id that is present and passes IsValid, because the Id
            // names the spool file and keys the listener later on.
            if (job?.Id == null || !job.Id.IsValid())
            {
                return BadRequest(SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.InvalidJob,
                    "Invalid job metadata in request", false));
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to parse Direct Secure Release job data");
            // Parse errors are reported as 500 with the FailedToStoreSpoolFile code rather than as
            // a bad request.
            return StatusCode(500, SubmitDirectSecureReleaseResult.Fail(
                SubmitDirectSecureReleaseError.FailedToStoreSpoolFile,
                $"Failed to parse Direct Secure Release job data - {e.Message}", false));
        }

        // Every later log entry carries the job ID until the scope is disposed in the finally
        // block, and that block runs on each return path below.
        var scope = _logger.WithProperty("job", job.Id).BeginScope();
        
        try
        {
            _logger.LogInformation("Received Direct Secure Release job");

            // The first listener with a matching method wins. If no listener matches, the request
            // fails before any file is written.
            var listener = _notificationListeners.FirstOrDefault(l => job.NotificationMethod == l.Method);
            if (listener == null)
            {
                return BadRequest(SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.FailedToEstablishListener,
                    "No listener found matching specified method", false));
            }

            // The content is first written beside the final spool file with a ".tmp" suffix,
            // because the final name depends on the job ID as it stands after submission.
            var tmpFilePath = _jobRepository.GetSpoolFilePath(job.Id) + ".tmp";
            _logger.WithProperty("tmpFilePath", tmpFilePath).LogTrace("Spooling print job content portion of Gateway DSR job");
            
            try
            {
                var section = await reader.ReadNextSectionAsync(HttpContext.RequestAborted);
                if (section == null)
                {
                    return BadRequest(SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.FailedToStoreSpoolFile,
                        "Missing spool file section of multipart request", false));
                }

                // Infile points at the temporary file while the job is submitted, and is switched
                // to the final path only after the move.
                job.Infile = tmpFilePath;
                var spoolDirectory = Path.GetDirectoryName(job.Infile);
                // GetDirectoryName yields null or empty for a root or relative name with no
                // directory part, and then there is nowhere to create the spool folder.
                if (string.IsNullOrEmpty(spoolDirectory))
                {
                    return BadRequest(SubmitDirectSecureReleaseResult.Fail(SubmitDirectSecureReleaseError.FailedToStoreSpoolFile,
                        "Failed to determine spool file path", false));
                }

                if (!Directory.Exists(spoolDirectory))
                {
                    Directory.CreateDirectory(spoolDirectory);
                }

                // The content stream goes straight into hybrid AES-256 encryption with the system
                // service certificate, so only the encrypted output is written to disk. The
                // certificate is disposed when this block ends.
                using var key = ServiceCertificateHelper.GetSystemServiceCertificate();
                // FileMode.Create overwrites a leftover temporary file with the same name.
                // FileShare.Read lets other readers open it while it is being written.
                await using var fs = new FileStream(job.Infile, FileMode.Create, FileAccess.Write, FileShare.Read, 4096, true);
                await key.EncryptWithAES256HybridAsync(section.Body, fs);
            }
            catch (Exception e)
            {
                // This catch covers reading the second section, creating the directory and
                // encryption, so a partly written file is removed.
                CleanupTempSpoolFile(tmpFilePath);
                _logger.LogError(e, "Failed to save Direct Secure Release spool file");
                return StatusCode(500, SubmitDirectSecureReleaseResult.Fail(
                    SubmitDirectSecureReleaseError.FailedToStoreSpoolFile,
                    $"Failed to save Direct Secure Release spool file - {e.Message}", false));
            }

            _logger.LogTrace("Submitting ticket for Gateway DSR job");
            // The interaction result's Error field decides failure, and that same result object is
            // returned to the caller as the 500 body.
            var interactionResult = await _interactionService.SubmitDirectSecureReleaseJobAsync(job, HttpContext.RequestAborted);
            if (interactionResult.Error.HasValue)
            {
                CleanupTempSpoolFile(tmpFilePath);
                return StatusCode(500, interactionResult);
            }
            
            // The path is recomputed from job.Id after submission, so an ID assigned during
            // submission gives the file its final name.
            job.Infile = _jobRepository.GetSpoolFilePath(job.Id);
            if (job.Infile != tmpFilePath)
            {
                try
                {
                    _logger.WithProperty("tmpFilePath", tmpFilePath).WithProperty("infile", job.Infile).LogTrace("Moving spooled Gateway DSR job to actual target infile based on received global ID");
                    // Overwrite is enabled, so a spool file already stored under the final name is
                    // replaced by the new content.
                    System.IO.File.Move(tmpFilePath, job.Infile, true);
                }
                catch (Exception e)
                {
                    CleanupTempSpoolFile(tmpFilePath);
                    _logger.LogError(e, "Failed to move Direct Secure Release spool file");
                    return StatusCode(500, SubmitDirectSecureReleaseResult.Fail(
                        SubmitDirectSecureReleaseError.FailedToStoreSpoolFile,
                        $"Failed to move Direct Secure Release spool file - {e.Message}", false));
                }
            }

            try
            {
                _logger.LogTrace("Updating Gateway DSR job metadata");
                // The metadata is saved after the move so that Infile records the final path. If
                // saving fails, the moved spool file stays where it is.
                await _jobRepository.AddOrUpdateAsync(job);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to save Direct Secure Release job attributes");
                return StatusCode(500, SubmitDirectSecureReleaseResult.Fail(
                    SubmitDirectSecureReleaseError.FailedToStoreSpoolFile,
                    $"Failed to save Direct Secure Release job attributes - {e.Message}", false));
            }

            try
            {
                _logger.WithProperty("job", job.Id).LogDebug("Starting Direct Secure Release listener");
                var expiration = job.ExpirationTime;
                // Both values must be present to extend the expiry. For example, an expiration one
                // hour away with an AdditionalTime of 15 minutes gives the listener 75 minutes. If
                // either value is missing, the job's expiration is passed unchanged, and it may be
                // null.
                var additionalTime = _printConfigMonitor.CurrentValue?.DSR?.AdditionalTime;
                if (expiration.HasValue && additionalTime.HasValue)
                {
                    expiration = expiration.Value.Add(additionalTime.Value);
                }
                
                // The listener is keyed by the "dsr" category and the job ID string.
                await listener.EnsureListeningAsync("dsr", job.Id.ToString(), expiration);
                _logger.LogTrace("Gateway DSR job processed successfully");
                return Ok(SubmitDirectSecureReleaseResult.Success());
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to establish Direct Secure Release listener");
                return StatusCode(500,
                    SubmitDirectSecureReleaseResult.Fail(
                        SubmitDirectSecureReleaseError.FailedToEstablishListener,
                        $"Failed to establish Direct Secure Release listener - {e.Message}", false));
            }
        }
        finally
        {
            scope?.Dispose();
        }
    }

    /// <summary>
    /// Removes the temporary spool file if it exists. Only an IOException from the delete is caught
    /// and logged, so other exception types reach the caller.
    /// </summary>
    private void CleanupTempSpoolFile(string tmpFilePath)
    {
        if (!System.IO.File.Exists(tmpFilePath))
        {
            return; //Failed before a temp file was generated
        }

        try
        {
            System.IO.File.Delete(tmpFilePath);
            _logger.WithProperty("tmpFilePath", tmpFilePath).LogDebug("Deleted temporary spool file");
        }
        catch (IOException)
        {
            _logger.WithProperty("tmpFilePath", tmpFilePath).LogError("Failed to delete temporary spool file");
        }
    }

    /// <summary>
    /// Handles requests to cancel a Direct Secure Release job.
    /// </summary>
    /// <param name="bucket">The bucket of the printer.</param>
    /// <param name="printer">The printer name.</param>
    /// <param name="jobid">The job ID.</param>
    /// <returns>The result of the cancellation.</returns>
    [HttpDelete("{bucket}/{printer}/{jobid}")]
    public async Task<IActionResult> CancelDirectSecureReleaseAsync(string bucket, string printer, string jobid)
    {
        // The three route values form the job ID. A false result from the interaction service
        // becomes 404.
        var cancelSuccessful = await _interactionService.CancelDirectSecureReleaseJobAsync(new ManagedJobId(bucket, printer, jobid), HttpContext.RequestAborted);
        if (cancelSuccessful)
        {
            return Ok();
        }
        
        return NotFound("No matching job found");
    }
    
    /// <summary>
    /// Handles requests to retrieve jobs for a specific printer.
    /// </summary>
    /// <param name="bucket">The bucket of the printer.</param>
    /// <param name="printer">The printer name.</param>
    /// <param name="owner">The owner of the job.</param>
    [HttpGet("job/{bucket}/{printer}/{owner}")]
    public async Task<IActionResult> GetDsrJobsForPrinterAsync(string bucket, string printer, string owner)
    {
        if (string.IsNullOrEmpty(bucket))
        {
            return BadRequest("No bucket specified");
        }
        if (string.IsNullOrEmpty(printer))
        {
            return BadRequest("No printer specified");
        }
        if (string.IsNullOrEmpty(owner))
        {
            return BadRequest("No owner specified");
        }
        
        // Jobs are loaded for the bucket and printer pair, then filtered by owner in memory.
        var jobs = await _jobRepository.GetAllForPrinterAsync(new ManagedPrinterId
        {
            Bucket = bucket,
            PrinterName = printer
        });
        
        // Null jobs and jobs without an OWNER attribute are skipped. The owner comparison ignores
        // case, so "abc" matches "ABC".
        return Json(jobs.Where(j => j?.VpsxAttributes != null && j.VpsxAttributes.ContainsKey("OWNER") && owner.Equals(j.VpsxAttributes["OWNER"], StringComparison.OrdinalIgnoreCase)).ToList());
    }
    
    /// <summary>
    /// Retrieves all DSR jobs for a specific owner.
    /// </summary>
    /// <param name="owner">Owner of the jobs</param>
    /// <returns>Collection of DSR jobs</returns>
    [HttpGet("job/all/{owner}")]
    public async Task<IActionResult> GetDsrJobsAsync(string owner)
    {
        if (string.IsNullOrEmpty(owner))
        {
            return BadRequest("No owner specified");
        }
        
        // Loads every stored job and applies the same case-insensitive OWNER filter as the
        // per-printer listing.
        var jobs = await _jobRepository.GetAllAsync();

        return Json(jobs.Where(j => j?.VpsxAttributes != null && j.VpsxAttributes.ContainsKey("OWNER") && owner.Equals(j.VpsxAttributes["OWNER"], StringComparison.OrdinalIgnoreCase)).ToList());
    }
    
    /// <summary>
    /// Looks up a stored DSR job by bucket, printer and job ID, and hands it to the interaction
    /// service for release to the printer given in the request body.
    /// </summary>
    [HttpPost("print/{bucket}/{printer}/{jobId}")]
    public async Task<IActionResult> SubmitLocalReleaseJobAsync(string bucket, string printer, string jobId, [FromBody] ManagedPrinter targetPrinter)
    {
        //Find DSR job
        var job = await _jobRepository.GetByIdAsync(new ManagedJobId(bucket, printer, jobId));
        // An unknown job returns 404 with the InvalidJob code and never reaches the interaction
        // service.
        if (job == null)
        {
            _logger.LogError("No matching DSR job found");
            return NotFound(SubmitDirectSecureReleaseResult.Fail(
                SubmitDirectSecureReleaseError.InvalidJob,
                $"No matching DSR job found", false));
        }
            
        //Submit job using interaction service
        var jobSubmitResult = await _interactionService.SubmitLocalReleaseJobAsync(job, targetPrinter);
        
        // As with PostAsync, the interaction result's Error field signals failure, and the result
        // itself is returned as the 500 body.
        if (jobSubmitResult.Error.HasValue)
        {
            return StatusCode(500, jobSubmitResult);
        }
            
        return Ok(SubmitDirectSecureReleaseResult.Success());
    }
}
