/*
 * Lists and cancels the user's print jobs through the gateway. GetPrintJobsAsync turns the
 * caller's paging mask into a gateway PrintJobMasking, asks for one extra job to tell whether more
 * pages exist, and builds pagination numbers from the scroll offset. CancelJobAsync cancels on the
 * gateway first and only then, for jobs IsGatewayDsr flags, asks the system service over IPC to
 * cancel the local copy.
 */
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.PrintServer;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public class GatewayJobSource : IPrintServerJobSource
{
    private readonly IGatewayClient _client;
    private readonly ILoginIdProvider _loginIdProvider;
    private readonly ISystemServiceIpc _systemServiceIpc;
    private readonly ILogger<GatewayJobSource> _logger;

    public GatewayJobSource(
        IGatewayClient client,
        ILoginIdProvider loginIdProvider,
        ISystemServiceIpc systemServiceIpc,
        ILogger<GatewayJobSource> logger)
    {
        _client = client;
        _loginIdProvider = loginIdProvider;
        _systemServiceIpc = systemServiceIpc;
        _logger = logger;
    }

    public async Task<VpsxPrintJobPage> GetPrintJobsAsync(string printerIppUri, VpsxPrintJobPagingMask mask, CancellationToken cancellationToken = default)
    {
        var printerName = (string?)null;
        // The printer name filter is left null when every printer is wanted or the URI does not
        // parse; otherwise SubstringAfterLast takes the text after the final '/' of the path.
        if (!mask.AllPrinters && Uri.TryCreate(printerIppUri, UriKind.Absolute, out var uri))
        {
            printerName = uri.AbsolutePath.SubstringAfterLast('/');
        }

        // ArrayMax is one more than the page size, 499 plus one when unset; the surplus job is
        // trimmed below and only counts toward ItemCount.
        var gatewayMask = new PrintJobMasking
        {
            PrtName = printerName,
            ArrayMax = mask.ItemsPerPage.GetValueOrDefault(499) + 1,
            Scroll = mask.Scroll.GetValueOrDefault(),
            PrintType = mask.JobFilter switch
            {
                JobFilter.SecurePrint => VpsxPrintType.SecurePrint,
                JobFilter.DirectPrint => VpsxPrintType.DirectPrint,
                JobFilter.AllJobs => VpsxPrintType.AllPrintTypes,
                _ => VpsxPrintType.None
            },
            JobQueue = VpsxJobQueue.AnyUserJobQueue,
            StatusCategory = VpsxJobStatusCategory.None,
            MyJobs = true,
            Search = mask.SearchText,
            SortBy = mask.SortBy,
            SortOrder = mask.SortOrder
        };
        
        // StatusCategory starts as None and each selected status flag adds a category; with no
        // flags it stays None.
        if (mask.JobStatus.HasFlag(JobStatusFilter.QueuedJobs))
        {
            gatewayMask.StatusCategory |= VpsxJobStatusCategory.Active;
        }
        if (mask.JobStatus.HasFlag(JobStatusFilter.Success))
        {
            gatewayMask.StatusCategory |= VpsxJobStatusCategory.Success;
        }
        if (mask.JobStatus.HasFlag(JobStatusFilter.FailureGeneric))
        {
            gatewayMask.StatusCategory |= VpsxJobStatusCategory.Error;
        }

        // DelegatedJobs is only ever switched on here, never set false explicitly.
        if (mask.JobTypes.HasFlag(JobTypes.OnlyDelegateJobs))
        {
            gatewayMask.DelegatedJobs = true;
        }

        try
        {
            // The login id is fetched before the query, so a failure here is logged and rethrown
            // like a query failure.
            var loginId = await _loginIdProvider.GetLoginIdResultAsync(
                ActionRequiringRemoteAuth.VpsxIppQuery);

            var jobs = (await _client.GetPrintJobsAsync(gatewayMask, cancellationToken))?.ToList();

            var items = new VpsxPrintJobPage();
            // A null response yields an empty page with no pagination info.
            if (jobs == null)
            {
                return items;
            }

            // Each job is wrapped with the current user's login id; with no page size every
            // returned job is kept.
            items.Jobs = jobs.Take(mask.ItemsPerPage ?? int.MaxValue).Select(j => new VpsxPrintJob(j, loginId.LoginId)).ToList();
            
            // With Scroll 20, page size 10 and 11 jobs back: FirstItem 21, LastItem 30, ItemCount
            // 31, so ItemCount past LastItem shows another page exists.
            items.PaginationInfo = new VpsxPaginationInfo()
            {
                FirstItem = gatewayMask.Scroll + 1,
                LastItem = gatewayMask.Scroll + items.Jobs.Count,
                ItemCount = gatewayMask.Scroll + jobs.Count,
            };

            return items;
        }
        catch (Exception e)
        {
            _logger.WithProperty("printerUri", printerIppUri)
                .WithProperty("mask", mask)
                .LogError(e, "Failed to retrieve print jobs");
            throw;
        }
    }

    public async Task CancelJobAsync(VpsxPrintJob job)
    {
        // The scope attaches the job identifiers to every log line written during the cancel.
        using var logScope = _logger
            .WithProperty("jobId", job.SpoolId)
            .WithProperty("jobUri", job.IppUri)
            .WithProperty("jobGlobalId", job.GlobalId)
            .BeginScope();

        _logger.LogInformation("Canceling job");
        
        var uri = new Uri(job.IppUri);
        try
        {
            var gatewayJob = new PrintJob
            {
                Id = job.SpoolId,
                Uri = uri,
                GlobalId = job.GlobalId
            };
            await _client.CancelJobAsync(gatewayJob);

            _logger.LogInformation("Job canceled");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to cancel job");
            // A gateway failure is rethrown, so the local cancel below runs only after the gateway
            // cancel succeeds.
            throw;
        }

        if (job.IsGatewayDsr())
        {
            try
            {
                // The printer host comes from the job's IPP URI parsed above.
                await _systemServiceIpc.CancelDirectSecureReleaseAsync(uri.Host, job.PrinterName, job.GlobalId);
            }
            catch (Exception e)
            {
                // A local cancel failure is only a warning; the gateway job is already canceled
                // and the method still completes.
                _logger.LogWarning(e, "Failed to cancel local Direct Secure Release job");
            }
        }
    }
}
