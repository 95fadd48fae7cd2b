/*
 * Lists the current user's active VPSX print jobs a page at a time and cancels them over IPP,
 * sending each request through the shared IPP client provider. GetPrintJobsAsync turns a paging
 * mask into a job list request under the login ID. On Windows it also matches pull service jobs
 * against the local pull service, updating their size and download URI. CancelJobAsync cancels on
 * the remote server first and then cancels any separate local copy; failures on the local copy are
 * only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Standard;
using TALMEVIO.IPP.VPSX;
using TALMEVIO.Extensions;
using TALMEVIO.VPSX;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX;

public class VpsxPrintJobSource : IPrintServerJobSource
{
	private readonly IIPPClientProvider _ippClientProvider;
	private readonly ILoginIdProvider _loginIdProvider;
	private readonly IPullSvcInfoSource _pullSvcInfoSource;
	private readonly ILogger<VpsxPrintJobSource> _logger;

	/// <summary>
	/// Attribute names sent as RequestedAttributes on every job list request.
	/// </summary>
	private static readonly string[] RequestedJobAttributes =
	[
		"job-uri",
		"job-id",
		"job-status",
		"globalid",
		"copies",
		"datatype",
		"bytes",
		"pages",
		"prtpages",
		"origin",
		"filename",
		"owner",
		"host",
		"ctimestamp",
		"stimestamp",
		"ptimestamp",
		"etimestamp",
		"rmtjobid",
		"color",
		"duplex",
		"pagesize",
		"delegate"
	];

	/// <summary>
	/// Creates an instance.
	/// </summary>
	/// <exception cref="ArgumentNullException"><paramref name="ippClientProvider"/> is null.</exception>
	public VpsxPrintJobSource(IIPPClientProvider ippClientProvider, ILoginIdProvider loginIdProvider, IPullSvcInfoSource pullSvcInfoSource, ILogger<VpsxPrintJobSource> logger)
	{
		_ippClientProvider = ippClientProvider ?? throw new ArgumentNullException(nameof(ippClientProvider));
		_loginIdProvider = loginIdProvider ?? throw new ArgumentNullException(nameof(loginIdProvider));
		_pullSvcInfoSource = pullSvcInfoSource;
		_logger = logger;
	}

	public async Task<VpsxPrintJobPage> GetPrintJobsAsync(string printerIppUri,
	                                                      VpsxPrintJobPagingMask mask,
	                                                      CancellationToken cancellationToken = default)
	{
		// The request covers only the caller's jobs in the active queue across all nodes;
		// mask.AllPrinters goes to the constructor.
		JobListRequest request = new JobListRequest(new Uri(printerIppUri), null, null, mask.AllPrinters)
		{
			MyJobs = true,
			JobQueue = VpsxJobQueue.Active,
			RequestedAttributes = RequestedJobAttributes,
			AllNodes = true
		};

		string username = await _loginIdProvider.GetLoginIdAsync(ActionRequiringRemoteAuth.VpsxIppQuery, false);
		request.RequestingUserName = username;

		// Without a requesting user name no query is sent and an empty page is returned.
		if (string.IsNullOrEmpty(request.OperationAttributes.RequestingUserName))
		{
			return new VpsxPrintJobPage();
		}

		if (mask.Scroll is not null)
		{
			request.Scroll = mask.Scroll.Value;
		}

		if (mask.ItemsPerPage is not null)
		{
			// Get one more than we need to see if we're on the last page
			request.ArrayMax = mask.ItemsPerPage.Value + 1;
		}

		if (!string.IsNullOrEmpty(mask.SearchText))
		{
			request.Search = mask.SearchText;
		}

		if (!string.IsNullOrEmpty(mask.SortBy))
		{
			request.SortBy = mask.SortBy;
		}

		// SortOrder is always copied, while empty search text or sort key leaves the request's own
		// setting in place.
		request.SortOrder = mask.SortOrder;

		// Vpsx's "workflow" is equivalent to our job filter
		switch (mask.JobFilter)
		{
			// Any other JobFilter value leaves PrintType as the request set it.
			case JobFilter.AllJobs:
				request.PrintType = VpsxPrintType.Both;
				break;
			case JobFilter.SecurePrint:
				request.PrintType = VpsxPrintType.Secure;
				break;
			case JobFilter.DirectPrint:
				request.PrintType = VpsxPrintType.Direct;
				break;
		}

		if (mask.JobTypes.HasFlag(JobTypes.OnlyDelegateJobs))
		{
			request.DelegatedJobs = true;
		}

		// All three status filters are cleared first so only statuses flagged in mask.JobStatus
		// are asked for; a mask with none of the three leaves all false.
		request.JobStatusQueued = false;
		request.JobStatusPrinted = false;
		request.JobStatusFailed = false;

		if (mask.JobStatus.HasFlag(JobStatusFilter.QueuedJobs))
		{
			request.JobStatusQueued = true;
		}

		if (mask.JobStatus.HasFlag(JobStatusFilter.Success))
		{
			request.JobStatusPrinted = true;
		}

		if (mask.JobStatus.HasFlag(JobStatusFilter.FailureGeneric))
		{
			request.JobStatusFailed = true;
		}

		JobListResponse? response = null;

		// The response is captured from inside the client callback and read once the provider call
		// has finished.
		await _ippClientProvider.UseIppClientAsync(async client => response = await client.GetJobs(request, cancellationToken), cancellationToken);

		VpsxPrintJobPage resultPage = new VpsxPrintJobPage();
		
		response!.ThrowIfFailed();

		// Take drops the extra job fetched through ArrayMax, so the page holds at most
		// ItemsPerPage jobs; without ItemsPerPage every returned job is kept.
		resultPage.Jobs = response.Jobs.Take(mask.ItemsPerPage ?? int.MaxValue)
		                          .Select(job => new VpsxPrintJob(job, username))
		                          .ToList();
		
		// Example: Scroll 20, ItemsPerPage 10, 11 jobs returned gives FirstItem 21, LastItem 30,
		// ItemCount 31, one past LastItem, so more jobs follow; 7 jobs returned gives LastItem and
		// ItemCount 27, the last page. Without Scroll all three stay null.
		resultPage.PaginationInfo = new VpsxPaginationInfo
		{
			FirstItem = mask.Scroll is null ? null : mask.Scroll + 1,
			LastItem = mask.Scroll is null ? null : mask.Scroll + resultPage.Jobs.Count,
			ItemCount = mask.Scroll is null ? null : mask.Scroll + response.Jobs.Count
		};
		
		// Only on Windows: jobs whose Origin is exactly PULLSVC are looked up concurrently on the
		// local pull service, whose port is fetched even when the page has no such job.
		if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
		{
			// See if we have any VPSX PULLSVC jobs which may be on the station, wherein we need to get the right URLs so that the user can download
			int pullSvcPort = await _pullSvcInfoSource.GetIppPortAsync();
			List<VpsxPrintJob> pullJobs = resultPage.Jobs.Where(j => "PULLSVC".Equals(j.Origin)).ToList();
			
			if (pullJobs.Any())
			{
				await Task.WhenAll(pullJobs.Select(j => UpdateWithPullSvcInfoAsync(j, username, pullSvcPort)));
			}
		}
		
		return resultPage;
	}

	/// <summary>
	/// Looks up the job on the local pull service by printer name and remote job ID; Size and
	/// IppUri change only when that job exists with a file name equal to job.Document.
	/// </summary>
	private async Task UpdateWithPullSvcInfoAsync(VpsxPrintJob job, string username, int port)
	{
		Uri uri = new Uri($"http://127.0.0.1:{port}/{job.PrinterName}/{job.RemoteJobId}");
		
		try
		{
			JobAttributesRequest req = new JobAttributesRequest(uri, null, null);
			req.OperationAttributes.RequestingUserName = username;

			JobAttributesResponse response = await _ippClientProvider.UseIppClientAsync(async c => await c.GetJob(req));

			if (response.IsSuccess() && response.Job is not null && response.Job.FileName == job.Document)
			{
				job.Size = response.Job.Bytes;
				job.IppUri = uri.ToString();
			}
		}
		catch (Exception e)
		{
			// Any failure, including no local job, is logged at trace level and leaves the job
			// unchanged, so one lookup cannot fail the whole listing through Task.WhenAll.
			_logger.WithProperty("pullSvcUrl", uri).LogTrace(e, "No local PULLSVC job found");
		}
	}

	/// <summary>
	/// Cancels the print job on the remote (and local) IPP server.
	/// </summary>
	public async Task CancelJobAsync(VpsxPrintJob job)
	{
		ArgumentNullException.ThrowIfNull(job, nameof(job));

		// A missing or non-absolute RemoteIppUri throws ArgumentException before any request is
		// sent.
		if (string.IsNullOrEmpty(job.RemoteIppUri))
		{
			throw new ArgumentException("No IPP URI found for job.");
		}

		if (!Uri.TryCreate(job.RemoteIppUri, UriKind.Absolute, out Uri? remoteUri))
		{
			throw new ArgumentException($"Invalid job IPP URI ({job.RemoteIppUri})");
		}

		UriBuilder jobUri = new UriBuilder(remoteUri)
		{
			// Strip off the path from the job
			Path = string.Empty
		};

		// The cancel goes to the remote server with its path rebuilt by WithPaths from the printer
		// name and global ID.
		jobUri.WithPaths(job.PrinterName, job.GlobalId);

		TALMEVIO.IPP.Standard.CancelJobRequest req = new TALMEVIO.IPP.Standard.CancelJobRequest(jobUri.Uri, null, null);

		// The owner is compared with the request's user name ignoring case; on a mismatch the
		// login ID for an IPP action replaces it.
		if (!job.UserName.Equals(req.OperationAttributes.RequestingUserName, StringComparison.OrdinalIgnoreCase))
		{
			// Request to cancel on behalf of this user; check that we're authorized to do that
			req.OperationAttributes.RequestingUserName = await _loginIdProvider.GetLoginIdAsync(ActionRequiringRemoteAuth.VpsxIppAction, false);
		}

		// The remote cancel runs without a cancellation token and throws on a failed response, so
		// the local copy is only cancelled after the remote one succeeds.
		await _ippClientProvider.UseIppClientAsync(async client =>
		                                           {
			                                           Response response = await client.SendRequest<Response>(req, CancellationToken.None);
			                                           response.ThrowIfFailed();
		                                           });

		// Cancel the copy on PULLSVC too
		if (!job.IppUri.Equals(job.RemoteIppUri) && Uri.TryCreate(job.IppUri, UriKind.Absolute, out Uri? localUri))
		{
			// Runs only when IppUri differs from RemoteIppUri and is absolute, as after
			// UpdateWithPullSvcInfoAsync pointed it at the local pull service; the request carries
			// origin PPM and the remote cancel's user name.
			try
			{
				await _ippClientProvider.UseIppClientAsync(async client =>
				                                           {
					                                           TALMEVIO.IPP.VPSX.CancelJobRequest vreq = new TALMEVIO.IPP.VPSX.CancelJobRequest(localUri, null, null)
					                                           {
						                                           Origin = "PPM",
						                                           RequestingUserName = req.OperationAttributes.RequestingUserName
					                                           };

					                                           Response? vResponse = await client.CancelVpsxJob(vreq);

					                                           if (!vResponse.IsSuccess())
					                                           {
						                                           _logger.LogWarning("Failed to cancel local VPSX Pull Service job: {Uri}", localUri);
					                                           }
				                                           });
			}
			catch (Exception e)
			{
				// A failed response or exception here only logs a warning; the method still
				// completes, since the remote job is already cancelled.
				_logger.LogWarning(e, "Failed to cancel local VPSX pull service job: {Uri}", localUri);
			}
		}
	}
}
