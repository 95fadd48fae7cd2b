/*
 * Gathers a user's print jobs from up to four sources at once: the VPSX print server, local VPSX
 * printers, DSR jobs held by the system service, and managed printers reached through the gateway.
 * Jobs are not returned; each batch goes to the caller's callback instead. The four fetches run as
 * parallel tasks, so the callback can be called concurrently and must cope with that. Failures of
 * the server, local and managed fetches are collected into the result's error list, while DSR
 * failures are only logged. The only value taken back from the server fetch is whether more pages
 * remain.
 */
using System.Collections.Concurrent;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Security;

namespace TALMEVIO.PersonalPrint.Service.Services.Print;

/// <summary>
/// Result of one combined fetch. The jobs themselves went to the callback, so this carries only the
/// paging flag and the errors collected from the sources.
/// </summary>
public class CombinedPrintJobResult
{
    public bool IsMoreAvailable { get; set; }
    public List<Exception> Errors { get; set; }
}



public class CombinedPrintJobSource(
    ILocalPrintJobSource localSource,
    VPSX.IPrintServerJobSource serverSource,
    Areas.User.IPC.ISystemServiceIpc systemIpc,
    ILocalVpsxPrinterSource localVpsxPrinterSource,
    Areas.User.Services.Print.IUserJobRepository userJobRepository,
    ILoginIdProvider loginIdProvider,
    Areas.User.Services.Gateway.IUserServiceGatewayInteraction gatewayInteraction,
    ILogger<CombinedPrintJobSource> logger) : ICombinedPrintJobSource
{
    private readonly ILocalPrintJobSource _localSource = localSource ?? throw new ArgumentNullException(nameof(localSource));
    private readonly VPSX.IPrintServerJobSource _serverSource = serverSource ?? throw new ArgumentNullException(nameof(serverSource));
    private readonly Areas.User.IPC.ISystemServiceIpc _systemIpc = systemIpc ?? throw new ArgumentNullException(nameof(systemIpc));
    private readonly ILocalVpsxPrinterSource _localVpsxPrinterSource = localVpsxPrinterSource;
    private readonly Areas.User.Services.Print.IUserJobRepository _userJobRepository = userJobRepository;
    private readonly ILoginIdProvider _loginIdProvider = loginIdProvider;
    private readonly Areas.User.Services.Gateway.IUserServiceGatewayInteraction _gatewayInteraction = gatewayInteraction;
    private readonly ILogger<CombinedPrintJobSource> _logger = logger;






    public async Task<CombinedPrintJobResult> GetCombinedJobsAsync(
        LocalVpsxPrinter printer,
        string? ippUri,
        VpsxPrintJobPagingMask vpsxMask,
        Func<List<IJob>, Task> processJobsFunc,
        bool remoteJobsOnly = false,
        CancellationToken cancellationToken = default)
    {
        // For backward compatibility, ippUri can be null when printer is provided
        ippUri ??= printer?.VpsxPrinter?.IppUrl ?? throw new ArgumentException("No local VPSX printer or IPP URI specified");

        // The printer id is only parsed when a printer is given, and an IPP URL that cannot be
        // parsed throws before any fetch starts. With no printer the id stays null, so the DSR
        // fetch asks for all jobs.
        var printerId = printer != null ? ManagedPrinterId.TryCreateFromVpsxUri(ippUri, out var id) ? id : throw new ArgumentException("Invalid VPSX printer IPP URL") : (ManagedPrinterId?)null;
        
        // The fetches run in parallel, so failures go into a concurrent bag instead of
        // stopping the other sources.
        var exceptions = new ConcurrentBag<Exception>();

        // Asks the print server for the page of jobs the mask selects and reports whether more
        // pages remain.
        var vpsxTask = Task.Run(async () =>
        {
            try
            {
                var vpsxResponse = await _serverSource.GetPrintJobsAsync(ippUri, vpsxMask, cancellationToken);

                if (vpsxResponse?.Jobs?.Any() == true)
                {
                    await processJobsFunc(vpsxResponse.Jobs.Cast<IJob>().ToList());
                }

                // More pages remain when the server reports more items than the last one returned.
                // For example, ItemCount 120 with LastItem 50 gives true, while missing or invalid
                // paging info gives false.
                return vpsxResponse?.PaginationInfo?.IsValid == true &&
                       vpsxResponse.PaginationInfo.ItemCount > vpsxResponse.PaginationInfo.LastItem;
            }
            catch (Exception ex)
            {
                _logger.WithProperty("ippUrl", ippUri).LogWarning(ex, "Failed to retrieve remote VPSX print jobs");
                exceptions.Add(ex);
                // A failed fetch reports no further pages, so IsMoreAvailable ends up false.
                return false;
            }
        }, cancellationToken);

        var localTask = Task.Run(async () =>
        {
            // Local jobs are skipped for remote-only requests, for managed printers, and for
            // printers whose mapping is not direct. With no printer or no mapping, all three
            // checks pass.
            if (remoteJobsOnly)
                return;

            if (printer?.LocalVpsxPrinterMapping?.IsManaged == true)
                return;

            if (printer?.LocalVpsxPrinterMapping?.IsDirect == false)
                return;

            try
            {
                if (printer != null)
                {
                    await ProcessLocalVpsxPrinterJobsAsync(printer, processJobsFunc, exceptions, vpsxMask);
                }
                else
                {
                    // Process all local VPSX printer jobs
                    var localPrinters = await _localVpsxPrinterSource.GetLocalVpsxPrintersAsync();
                    // With no printer given, every direct, unmanaged local printer is queried at once;
                    // a failure is recorded like the other sources', so their results are still returned.
                    await Task.WhenAll(localPrinters
                        .Where(p => !p.LocalVpsxPrinterMapping.IsManaged && p.LocalVpsxPrinterMapping.IsDirect)
                        .Select(p => ProcessLocalVpsxPrinterJobsAsync(p, processJobsFunc, exceptions, vpsxMask)));
                }
            }
            catch (Exception ex)
            {
                // Failures from reading the printer list or the local job source land here, so the
                // task itself still completes normally.
                exceptions.Add(ex);
            }
        }, cancellationToken);

        // DSR jobs held at the system service for the signed-in user are wrapped like the managed
        // jobs, so the combiner merges each with the server's GTWYDSR job of the same global id.
        // Only those the mask selects are taken, as the server filters its list; otherwise a held
        // job the server left out would look local-only and be deleted. A failure is only logged:
        // the server's list still stands without the local copies.
        var dsrTask = remoteJobsOnly ? Task.CompletedTask : Task.Run(async () =>
        {
            try
            {
                // Without a login id there is nothing to ask the system service for, so the DSR
                // step ends quietly and records no error.
                var loginId = await _loginIdProvider.GetLoginIdResultAsync(ActionRequiringRemoteAuth.VpsxIppQuery);
                if (!loginId.IsSuccess)
                    return;

                var dsrJobs = printerId != null
                    ? await _systemIpc.GetDsrJobsForPrinterAsync(printerId.Bucket, printerId.PrinterName, loginId.LoginId)
                    : await _systemIpc.GetAllDsrJobsAsync(loginId.LoginId);
                await processJobsFunc(dsrJobs.Where(vpsxMask.IsMatch).Select(x => new CombinedJob() { ManagedJob = x }).ToList<IJob>());
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to retrieve DSR jobs held by the system service");
            }
        }, cancellationToken);

        // Managed jobs are fetched unless the request is remote-only or the given printer's
        // mapping is unmanaged. With no printer the second condition is false, so the fetch runs.
        var remoteTask = (remoteJobsOnly || printer?.LocalVpsxPrinterMapping.IsManaged == false) ? Task.CompletedTask : Task.Run(async () =>
        {

            try
            {
                var managedPrinterResponse = await _gatewayInteraction.GetManagedPrintersAsync();


                // Only managed printers whose physical print address equals the IPP URI are
                // queried, one after another. Each job is wrapped as a CombinedJob for the
                // combiner.
                var processedPrinters = managedPrinterResponse.Where(m => m.Printer.GetVpsxPhysicalPrintAddress().Equals(ippUri));

                foreach (var managedPrinter in processedPrinters)
                {
                    var managedJobsResponse = await _gatewayInteraction.GetJobsForRemotePrinterAsync(managedPrinter.Printer.GetVpsxPhysicalPrintAddress());
                    await processJobsFunc(managedJobsResponse.Select(x => new CombinedJob() { ManagedJob = x }).ToList<IJob>());
                }
            }
            catch (Exception ex)
            {
                exceptions.Add(ex);
            }
        }, cancellationToken);
        
        // Each task catches its own exceptions, so this wait completes once all four finish. If
        // cancellation stops a task before it starts, the wait throws instead.
        await Task.WhenAll(dsrTask, vpsxTask, localTask, remoteTask);

        // The server task has finished by now, so reading Result does not block.
        return new CombinedPrintJobResult
        {
            IsMoreAvailable = vpsxTask.Result,
            Errors = exceptions.ToList()
        };

        

    }

    /// <summary>
    /// Fetches one local printer's jobs and calls the callback only when there is at least one job.
    /// </summary>
    private async Task ProcessLocalVpsxPrinterJobsAsync(LocalVpsxPrinter p, Func<List<IJob>, Task> processJobsFunc, ConcurrentBag<Exception> exceptions, VpsxPrintJobPagingMask mask)
    {
        var jobs = await _localSource.GetLocalVpsxPrinterJobsAsync(p);
        if (jobs != null && jobs.Count > 0)
        {
            await processJobsFunc(jobs);
        }
    }
}
