/*
 * Serves the system-area HTTP endpoints for print jobs kept in the spooler job repository. They
 * post status updates onto a stored job, list jobs filtered by session, stream a job's spool data
 * to a caller with a still-valid connection token, and replace a job's spool file with an
 * encrypted upload. An update copies the posted fields onto the stored job and then passes it to
 * the local job manager, which also cleans up canceled or delivered jobs. Actions returning plain
 * Task report failure only by setting Response.StatusCode, and GetExistingJobAsync follows that
 * convention by returning null after setting 400 or 404.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.Security;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Hubs;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers
{
	[Area("system")]
	[Route("api/[area]/[controller]")]
	[Authorize(Policy = "defaultPolicy")]
	[ApiController]
	public class PrintJobController : Controller
	{
		private readonly ILogger<PrintJobController> _logger;
		private readonly ILocalJobManager _jobManager;
		private readonly ISpoolerJobRepository _jobRepository;
		private readonly ISpooler _spooler;
		private readonly IUserServiceTracker _userServiceTracker;

		public PrintJobController(ILogger<PrintJobController> logger, ILocalJobManager jobManager, ISpoolerJobRepository jobRepository, ISpooler spooler, IUserServiceTracker userServiceTracker)
		{
			_logger = logger;
			_jobManager = jobManager;
			_jobRepository = jobRepository;
			_spooler = spooler;
			_userServiceTracker = userServiceTracker;
		}

		[HttpPost]
		public async Task<IActionResult> PostAsync([FromBody] ManagedJob postJob)
		{
			// The scope opens before postJob is null-checked, so every property uses
			// null-conditional access and a null body logs null values instead of throwing. The
			// finally block disposes the scope on every return path.
			var logScope = _logger
				.WithProperty("job", postJob?.Id?.ToString())
				.WithProperty("printer", postJob?.Printer?.Id?.ToString())
				.WithProperty("user", postJob?.UserName)
				.WithProperty("sessionId", postJob?.SessionId)
				.WithProperty("isCanceled", postJob?.IsCanceled)
				.WithProperty("isDelivered", postJob?.IsDelivered)
				.WithProperty("status", postJob?.Status)
				.WithProperty("statusMessage", postJob?.StatusMessage)
				.BeginScope();
			try
			{
				_logger.LogDebug("Received print job update request");

				// A missing body and a body without an ID both return 400 before any repository
				// lookup.
				if (postJob?.Id == null)
				{
					_logger.LogWarning("No job ID in job update request");
					return BadRequest("No job ID specified");
				}

				if (!postJob.Id.IsValid())
				{
					_logger.LogWarning("Invalid job ID specified in job update request");
					return BadRequest("Invalid job ID specified");
				}

				var job = await _jobRepository.GetByIdAsync(postJob.Id);
				if (job == null)
				{
					_logger.LogWarning("No matching job for job update request");
					return NotFound("No matching job found");
				}

				// Only the listed fields come from the request. Other fields of the stored job
				// stay as loaded, and the listed ones are overwritten even when the caller sent
				// null or default values.
				job.IsCanceled = postJob.IsCanceled;
				job.IsDelivered = postJob.IsDelivered;
				job.Delegates = postJob.Delegates;
				job.Status = postJob.Status;
				job.StatusMessage = postJob.StatusMessage;
				job.BytesProcessed = postJob.BytesProcessed;
				job.CompletedTime = postJob.CompletedTime;
				job.PagesCompleted = postJob.PagesCompleted;
				job.TotalPagesCompleted = postJob.TotalPagesCompleted;
				job.SelectedTargetPrinter = postJob.SelectedTargetPrinter;
				job.ProcessingTime = postJob.ProcessingTime;
				job.FileSize = postJob.FileSize;

				// Cancel is checked before delivery, so a job flagged both ways is logged as
				// canceled. Both branches update status and then clean up, in that order. Any
				// other job gets a status update only when its status is not Ok or it has a
				// message, so an Ok job with an empty message gets no manager call.
				if (job.IsCanceled)
				{
					_logger.LogInformation("Job canceled");
					await _jobManager.UpdateJobStatusAsync(job);
					await _jobManager.CleanUpJobAsync(job);
				}
				else if (job.IsDelivered)
				{
					_logger.LogInformation("Job delivered");
					await _jobManager.UpdateJobStatusAsync(job);
					await _jobManager.CleanUpJobAsync(job);
				}
				else if (job.Status != PrintJobStatus.Ok || !string.IsNullOrEmpty(job.StatusMessage))
				{
					_logger.LogInformation("Job status updated");
					await _jobManager.UpdateJobStatusAsync(job);
				}

				// Returns the stored job after the field copy, not the posted object.
				return Json(job);
			}
			finally
			{
				logScope?.Dispose();
			}
		}

		/// <summary>
		/// On failure this sets the response status and returns null, so a caller whose action
		/// returns Task only needs to return. The status is 400 when any segment is null or empty
		/// and 404 when no job matches.
		/// </summary>
		private async Task<ManagedJob> GetExistingJobAsync(string bucket, string printer, string jobid)
		{
			if (string.IsNullOrEmpty(bucket) || string.IsNullOrEmpty(printer) || string.IsNullOrEmpty(jobid))
			{
				_logger.LogWarning("Invalid job ID specified in job request");
				Response.StatusCode = StatusCodes.Status400BadRequest;
				return null;

			}

			ManagedJobId jobid1 = new ManagedJobId(bucket, printer, jobid);

			if (await _jobRepository.GetByIdAsync(jobid1) is { } job)
			{
				return job;
			}

			_logger.LogWarning("No matching job for job download request");
			Response.StatusCode = StatusCodes.Status404NotFound;
			return null;
		}

		[HttpGet("download/{bucket}/{printer}/{jobid}")]
		public async Task DownloadAsync(string bucket, string printer, string jobid, [FromHeader(Name = "X-PersonalPrintService-ConnToken")] string connectionId)
		{
			// The connection token is checked before the job ID. A missing header and a token
			// whose connection ID the tracker no longer accepts both give 401.
			if (string.IsNullOrEmpty(connectionId))
			{
				_logger.LogWarning("No authorization token specified in job request");
				Response.StatusCode = StatusCodes.Status401Unauthorized;
				return;

			}

			SystemServiceConnectionToken serviceConnectionToken =
				SystemServiceConnectionToken.FromToken(connectionId);
			if (!_userServiceTracker.IsConnectionIdStillValid(serviceConnectionToken.ConnectionId))
			{
				_logger.LogWarning("Invalid authorization token specified in job request");
				Response.StatusCode = StatusCodes.Status401Unauthorized;
				return;
			}

			// This path validates the built ID with ManagedJobId.IsValid rather than checking each
			// segment for empty strings.
			ManagedJobId jobid1 = new ManagedJobId(bucket, printer, jobid);
			if (!jobid1.IsValid())
			{
				_logger.LogWarning("Invalid job ID");
				Response.StatusCode = StatusCodes.Status400BadRequest;
				return;

			}

			try
			{
				// Streams the job directly into the response body and stops when the client
				// aborts. An ArgumentException from the spooler maps to 404, and any other
				// exception maps to 500.
				await _spooler.TransferJobAsync(jobid1, Response.Body, HttpContext.RequestAborted);
			}
			catch (ArgumentException ex)
			{
				_logger.LogWarning(ex, "Specified job is not available for transfer");
				Response.StatusCode = StatusCodes.Status404NotFound;

			}
			catch (Exception ex)
			{
				_logger.LogError(ex, "Job transfer failed");
				Response.StatusCode = StatusCodes.Status500InternalServerError;
			}
		}

		[HttpGet("{bucket}/{printer}/{session}")]
		public async Task<IActionResult> GetJobsAsync(string bucket, string printer, string session)
		{
			// Null route values become empty strings, so the checks below reject them with 400 and
			// the logged properties are never null.
			bucket ??= string.Empty;
			printer ??= string.Empty;
			session ??= string.Empty;
			_logger
				.WithProperty("printer", $"{bucket}/{printer}")
				.WithProperty("sessionId", session)
				.LogDebug("Received job list request");

			if (string.IsNullOrEmpty(bucket))
			{
				_logger.LogWarning("Missing bucket parameter in job list request");
				return BadRequest("No bucket specified");

			}

			if (string.IsNullOrEmpty(printer))
			{
				_logger.LogWarning("Missing printer parameter in job list request");
				return BadRequest("No printer specified");

			}

			if (string.IsNullOrEmpty(session))
			{
				_logger.LogWarning("Missing session parameter in job list request");
				return BadRequest("No session specified");

			}

			// Loads every job for the printer, then filters in memory by session, ignoring case:
			// session "ABC" matches SessionId "abc". Equals is called on the request value, so a
			// job with a null SessionId never matches.
			var jobs = await _jobRepository.GetAllForPrinterAsync(new ManagedPrinterId{Bucket = bucket, PrinterName = printer});
			return Json(
				jobs.Where(j => session.Equals(j.SessionId, StringComparison.OrdinalIgnoreCase)).ToList());
		}

		[HttpGet("all/{session}")]
		public async Task<IActionResult> GetAllJobsAsync(string session)
		{
			
			// Same normalization as GetJobsAsync, but the filter below scans every job in the
			// repository rather than one printer's jobs.
			session ??= string.Empty;

			_logger
				.WithProperty("sessionId", session)
				.LogDebug("Received job list request for all printers");

			if (string.IsNullOrEmpty(session))
			{
				_logger.LogWarning("Missing session parameter in job list request");
				return BadRequest("No session specified");

			}

			var jobs = await _jobRepository.GetAllAsync();
			return Json(
				jobs.Where(j => session.Equals(j.SessionId, StringComparison.OrdinalIgnoreCase)).ToList());
		}

		/// <summary>
		/// Removes the request body size cap, because the body is the entire spool file.
		/// </summary>
		[DisableRequestSizeLimit]
		[HttpPost("spool/{bucket}/{printer}/{jobid}")]
		public async Task UpdateSpoolFileAsync(string bucket, string printer, string jobid)
		{
			// A null result means the lookup has already set 400 or 404.
			var job = await GetExistingJobAsync(bucket, printer, jobid);
			if (job == null)
			{
				return;
			}
			
			_logger
					.WithProperty("job", job.Id)
					.LogDebug("Received job spool file update request");

			try
			{
				// The new spool file is written to a temporary file first and only replaces the
				// existing one once encryption has completed.
				var targetpath = _jobRepository.GetSpoolFilePath(job.Id);
				// Move with overwrite replaces the previous spool file. If encryption throws, the
				// move is skipped and the old file stays in place.
				var temppath = targetpath + ".tmp";
				try
				{
					// The certificate is disposed when this block exits. The stream is closed
					// before the move, so the temp file is complete and no longer held open when
					// it is renamed.
					using var cert = ServiceCertificateHelper.GetSystemServiceCertificate();
					await using (var fs = new FileStream(temppath, FileMode.Create, FileAccess.Write, FileShare.None, 4096, true))
					{
						await cert.EncryptWithAES256HybridAsync(Request.Body, fs);
					}
					System.IO.File.Move(temppath, targetpath, true);
				}
				finally
				{
					// After a successful move the temp path no longer exists, so this only removes
					// a partial file left by a failed encryption or move.
					if (System.IO.File.Exists(temppath))
					{
						System.IO.File.Delete(temppath);
					}
				}
			}
			catch (Exception ex)
			{
				// Any failure, including certificate loading, gives a 500 with no body.
				_logger.LogError(ex, "Unable to save updated spool file");
				Response.StatusCode = StatusCodes.Status500InternalServerError;
			}
		}
	}
}
