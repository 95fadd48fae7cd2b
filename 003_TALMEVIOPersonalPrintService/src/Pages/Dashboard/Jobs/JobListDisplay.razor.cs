using TALMEVIO.IPP;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Authentication;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.PersonalPrint.Service.Shared;

using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;

using static TALMEVIO.PersonalPrint.Service.Shared.ConfirmationModalDialog;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs
{
    public class JobListDisplay : ComponentBase, IDisposable
    {
        [Parameter]
        public VpsxPrintJobPagingMask Mask { get; set; }

        [Parameter]
        public LocalVpsxPrinter Printer { get; set; }

        [Parameter]
        public string PrinterUri { get; set; }

        [Parameter]
        public EventCallback OnJobListStatusChanged { get; set; }

        [Inject]
        private IOptionsMonitor<PrintingConfiguration> _printConfigMonitor { get; set; }

        [Inject]
        private ISystemServiceIpc SystemServiceIpc { get; set; }

        [Inject]
        private Services.Capabilities.IPrintServerCapabilities ServerCapabilities { get; set; }

        [Inject]
        private IPreferencesService PrefsService { get; set; }

        [Inject]
        private IStringLocalizer<Localization> L { get; set; }

        [Inject]
        private ILogger<JobListDisplay> Logger { get; set; }

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private IJobCache JobCache { get; set; }

        [Inject]
        private IPrintService PrintService { get; set; }

        [Inject]
        private Services.Print.IJobCombiner JobCombiner { get; set; }

        [Inject]
        private IPrintServerJobSource RemoteJobSource { get; set; }

        [Inject]
        private Services.Print.ICombinedPrintJobSource CombinedJobSource { get; set; }

        [CascadingParameter]
        private Task<AuthenticationState> AuthenticationStateTask { get; set; }

        private ConfirmationModalDialog _cancelPrintJobDialog;
        private const string _cancelPrintJobDialogId = "cancel-print-job-dialog";

        /// <summary>
        /// The handler cancels only on the Ok option. Any other choice just closes the dialog.
        /// </summary>
        private List<TALMEVIO.PersonalPrint.Service.Shared.ConfirmationDialogOption> _cancelPrintJobDialogOptions =
            new List<TALMEVIO.PersonalPrint.Service.Shared.ConfirmationDialogOption>()
            {
                new TALMEVIO.PersonalPrint.Service.Shared.ConfirmationDialogOption()
                {
                    ButtonType = TALMEVIO.PersonalPrint.Service.Shared.ConfirmationButtonType.Ok,
                    ButtonLabel = "Cancel Job",
                    ButtonColor = TALMEVIO.PersonalPrint.Service.Shared.ConfirmationButtonColor.Danger
                },
                new TALMEVIO.PersonalPrint.Service.Shared.ConfirmationDialogOption()
                {
                    ButtonType = TALMEVIO.PersonalPrint.Service.Shared.ConfirmationButtonType.Cancel,
                    ButtonLabel = "Close"
                }
            };

        private IJob _jobBeingCancelled = null;

        private List<IJob> _jobs = new List<IJob>();

        private JobDetailsDialog _jobDetailsDialog;

        private JobDownloadDialog _jobDownloadDialog;

        private LocalReleaseDialog _localReleaseDialog;

        /// <summary>
        /// Replaced by the user's preference during initialisation.
        /// </summary>
        private string DateTimeFormat = "yyyy/mm/dd HH:mm:ss";

        private bool _sortingSupported;

        private bool _localDeliveryAllowed;

        /// <summary>
        /// True if a job list load process is currently in progress.
        /// </summary>
        public bool IsLoading { get; set; }

        /// <summary>
        /// True if a remote page of results is currently being loaded.
        /// </summary>
        public bool IsLoadingMore { get; set; }

        /// <summary>
        /// True if another remote page of results is available to load.
        /// </summary>
        public bool IsMoreAvailable { get; set; }

        /// <summary>
        /// The error message of the last load attempt, if it encountered an error.
        /// </summary>
        public string LoadErrorMessage { get; set; }

        /// <summary>
        /// True if the last load attempt encountered an error.
        /// </summary>
        public bool LoadFailed => !IsLoading && !string.IsNullOrEmpty(LoadErrorMessage);

        /// <summary>
        /// True if the local release button is enabled via configuration.
        /// </summary>
        public bool LocalReleaseAllowed
        {
            get
            {
                // A missing configuration or DSR section yields false.
                if (LoadFailed)
                {
                    // Local release is only offered when jobs fail to load.
                    return _printConfigMonitor.CurrentValue?.DSR?.EnableLocalRelease == true;
                }
                return false;
            }
        }

        /// <summary>
        /// True if the job list is empty after loading completes.
        /// </summary>
        public bool NoJobsFound => _jobs.Count == 0;

        /// <summary>
        /// True if some results have been displayed during the current load process,
        /// before all results have been retrieved.
        /// </summary>
        public bool HasPartialResults { get; set; }

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals per source position so the diff can match
            // elements between renders. They may have gaps but must not be reused or computed.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "job-list-display");
            builder.AddAttribute(2, "class", "d-flex flex-column flex-grow-1 flex-shrink-1 overflow-auto feature-section");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex flex-column w-100 align-items-center pr-1");

            // The "Loading..." text only replaces the list on a first-page load. During load-more
            // the existing jobs stay visible.
            if (IsLoading && !IsLoadingMore)
            {
                builder.OpenElement(5, "p");
                builder.AddAttribute(6, "class", "area-footer mb-0");
                builder.AddContent(7, L["Loading..."].Value);
                builder.CloseElement();
            }
            else if (NoJobsFound && !LoadFailed)
            {
                builder.OpenElement(8, "p");
                builder.AddAttribute(9, "class", "area-footer mb-0");
                builder.AddContent(10, L["No print jobs found."].Value);
                builder.CloseElement();

                // Matches the early return in LoadJobsAsync, which loads nothing when no status is
                // selected.
                if (Mask.JobStatus == JobStatusFilter.Unknown)
                {
                    builder.OpenElement(11, "p");
                    builder.AddAttribute(12, "class", "area-footer mb-0");
                    builder.AddContent(13, L["Please select one or more job statuses to display."].Value);
                    builder.CloseElement();
                }
            }
            else
            {
                // The filter is skipped after a failed load, because deletion only runs after a
                // successful one. Hiding the jobs then would make them vanish without being
                // deleted.
                foreach (var job in _jobs)
                {
                    // Hide local-only Gateway DSR jobs that are being deleted.
                    if (LoadFailed || !_printConfigMonitor.CurrentValue.DSR.DeleteIfLocalOnly || !job.IsLocalOnlyGatewayDsr())
                    {
                        builder.OpenComponent<Job>(14);
                        builder.AddComponentParameter(15, "Model", job);
                        builder.AddComponentParameter(16, "DateTimeFormat", DateTimeFormat);
                        builder.AddComponentParameter(17, "OnCancelJob", EventCallback.Factory.Create<IJob>(this, OnCancelClickedAsync));
                        builder.AddComponentParameter(18, "OnRetryJob", EventCallback.Factory.Create<IJob>(this, RetryJobAsync));
                        builder.AddComponentParameter(19, "OnShowDetails", EventCallback.Factory.Create<IJob>(this, OnJobDetailsAsync));
                        builder.AddComponentParameter(20, "OnDownloadJob", EventCallback.Factory.Create<IJob>(this, OnJobDownloadAsync));
                        builder.AddComponentParameter(21, "OnLocalReleaseJob", EventCallback.Factory.Create<IJob>(this, OnLocalReleaseAsync));
                        builder.AddComponentParameter(22, "IsUserLocalDeliveryAllowed", _localDeliveryAllowed);
                        builder.AddComponentParameter(23, "IsLocalReleaseAllowed", LocalReleaseAllowed);
                        // Keying by the job instance keeps each Job component's state across
                        // inserts and re-sorts. The same instance must not appear twice in _jobs,
                        // or rendering fails on duplicate keys.
                        builder.SetKey(job);
                        builder.CloseComponent();
                    }
                }

                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "d-flex flex-column w-100 align-items-center mt-2");
                builder.OpenElement(26, "div");
                builder.AddAttribute(27, "class", "flex-shrink-1 flex-grow-1");

                if (IsMoreAvailable)
                {
                    builder.OpenElement(28, "button");
                    builder.AddAttribute(29, "class", "btn btn-primary btn-wide");
                    // Disabled while the next page loads; LoadMoreJobsAsync also ignores clicks
                    // while IsLoading.
                    builder.AddAttribute(30, "disabled", IsLoadingMore);
                    builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoadMoreJobsAsync));
                    builder.AddContent(32, L["Load More"].Value);
                    builder.CloseElement();
                }
                else if (!HasPartialResults && !LoadFailed)
                {
                    // "End of List" is shown only when no further page exists, the list is not
                    // mid-load with partial results, and the load did not fail.
                    builder.OpenElement(33, "p");
                    builder.AddAttribute(34, "class", "area-footer w-100 mb-0");
                    builder.AddContent(35, L["End of List"].Value);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();

                if (LoadFailed)
                {
                    builder.OpenElement(36, "div");
                    builder.AddAttribute(37, "class", "area-footer mb-0 w-100");
                    builder.OpenElement(38, "div");
                    builder.AddAttribute(39, "class", "alert alert-danger d-flex flex-column align-items-center");
                    builder.AddAttribute(40, "role", "alert");
                    builder.OpenElement(41, "div");
                    builder.OpenElement(42, "span");
                    builder.AddContent(43, L["Failed to load print jobs"].Value);
                    builder.AddContent(44, ":");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.OpenElement(46, "div");
                    builder.OpenElement(47, "span");
                    builder.AddContent(48, LoadErrorMessage);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }

            // The dialogs are rendered outside the branches above so their references are always
            // captured. The handlers below dereference these fields.
            builder.OpenComponent<JobDetailsDialog>(49);
            builder.AddComponentParameter(50, "OnOptionChosenAsync",
                EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnJobDetailsDialogOptionChosenAsync));
            builder.AddComponentReferenceCapture(51, value => _jobDetailsDialog = (JobDetailsDialog)value);
            builder.CloseComponent();

            builder.OpenComponent<JobDownloadDialog>(53);
            builder.AddComponentParameter(54, "OnOptionChosenAsync",
                EventCallback.Factory.Create<(ConfirmationDialogEventArgs, bool)>(this,
                    e => OnJobDownloadDialogOptionChosenAsync(e.Item1, e.Item2)));
            builder.AddComponentReferenceCapture(55, value => _jobDownloadDialog = (JobDownloadDialog)value);
            builder.CloseComponent();

            builder.OpenComponent<LocalReleaseDialog>(57);
            builder.AddComponentParameter(58, "OnOptionChosenAsync",
                EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnLocalReleaseDialogOptionChosenAsync));
            builder.AddComponentReferenceCapture(59, value => _localReleaseDialog = (LocalReleaseDialog)value);
            builder.CloseComponent();

            builder.OpenComponent<ConfirmationModalDialog>(61);
            builder.AddComponentParameter(62, "DialogId", _cancelPrintJobDialogId);
            builder.AddComponentParameter(63, "DialogTitle", "Cancel Print Job");
            builder.AddComponentParameter(64, "DialogBody", "Are you sure you want to cancel this job?");
            builder.AddComponentParameter(65, "Options", _cancelPrintJobDialogOptions);
            builder.AddComponentParameter(66, "OnOptionChosenAsync",
                EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnCancelPrintJobDialogOptionChosenAsync));
            builder.AddComponentReferenceCapture(67, value => _cancelPrintJobDialog = (ConfirmationModalDialog)value);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <inheritdoc />
        protected override async Task OnInitializedAsync()
        {
            // Subscribe to job update notifications.
            JobCache.JobUpdated += JobUpdated;

            // Load user datetime format preferences.
            DateTimeFormat = await PrefsService.GetDateTimeFormatAsync();

            // Queried once per component instance. Later capability changes are not picked up
            // until the page is recreated.
            _sortingSupported = await ServerCapabilities.IsSupported("sortJobs");

            // Get user privileges to determine if local release is allowed.
            var authenticationState = await AuthenticationStateTask;
            // When no authorization flags are present, _localDeliveryAllowed stays false.
            if (authenticationState.User.TryGetAuthorizationFlags(out var flags))
            {
                _localDeliveryAllowed = flags.GeneralAuthority.HasFlag(
                    Gateway.API.Models.Security.SecurityGeneralAuthority.PpmLocalDelivery);
            }
        }

        /// <summary>
        /// Refreshes the job list by reloading job data.
        /// </summary>
        public async Task RefreshJobsAsync()
        {
            // Return to the first page of results.
            Mask.Scroll = 0;
            await LoadJobsAsync();
        }

        /// <summary>
        /// Updates the <see cref="LocalVpsxPrinter" /> in use by the job list.
        /// </summary>
        /// <param name="printer">The new printer value.</param>
        public void UpdatePrinter(LocalVpsxPrinter printer)
        {
            Printer = printer;
        }

        /// <summary>
        /// Updates the <see cref="PrinterUri" /> printer URI used by the job list with remote listing.
        /// </summary>
        /// <param name="uri">The new printer URI.</param>
        public void UpdatePrinterUri(string uri)
        {
            PrinterUri = uri;
        }

        /// <summary>
        /// Loads the first page of remote jobs matching the current <see cref="Mask" />
        /// configuration from the server.
        /// </summary>
        private async Task LoadJobsAsync(bool loadingMoreRemote = false)
        {
            // Generate new load ID and set log scope properties.
            var loadId = Interlocked.Increment(ref _loadCount);
            // The scope covers the whole method, including the finally block, so every log entry
            // of this load carries the printer and load ID.
            using var logScope = Logger.WithProperty("localPrinterName", Printer?.LocalPrinter?.FullName)
                .WithProperty("printer", Printer?.VpsxPrinter?.Printer)
                .WithProperty("ippUrl", PrinterUri)
                .WithProperty("loadingMoreRemote", loadingMoreRemote)
                .WithProperty("loadId", loadId)
                .BeginScope();

            try
            {
                Logger.LogDebug("Loading print jobs for job list display");

                // Set load state.
                IsLoading = true;
                IsLoadingMore = loadingMoreRemote;
                LoadErrorMessage = null; // Reset for new load request.

                // Clear job list.
                if (!loadingMoreRemote)
                {
                    // Load-more keeps the pages already shown and lets the new page be combined
                    // into them. Only a fresh load starts from an empty list.
                    _jobs.Clear();
                }

                // Indicate that internal state has changed.
                StateHasChanged();

                // Inform listener of changed results.  For example, show number of jobs.
                await OnJobListStatusChanged.InvokeAsync(this);

                // Returns from this block still pass through the outer finally, so the load flags
                // are reset even on the early exits below.
                try
                {
                    // If a status is not provided, do not load any remote results.
                    if (Mask.JobStatus == JobStatusFilter.Unknown)
                    {
                        // Returning results.  User will see the message "No print jobs found. Please select a status"
                        return;
                    }

                    // Ensure that the remote paging mask uses the correct printer.
                    if (!string.IsNullOrEmpty(Printer?.VpsxPrinter?.Printer))
                    {
                        // When the printer has no VPSX printer name, the mask keeps whatever
                        // PrinterName it already had.
                        Mask.PrinterName = Printer.VpsxPrinter.Printer;
                    }

                    // Receive list of jobs from server.
                    var results = await CombinedJobSource.GetCombinedJobsAsync(Printer, PrinterUri, Mask, (jobs) =>
                        ReceiveJobs(jobs, loadId), loadingMoreRemote);

                    // Abort if a new list load started.
                    if (!IsSameLoad(loadId))
                    {
                        // A newer load owns the list and flags now. This load's results and
                        // more-available flag are discarded, and the finally block skips its
                        // reset.
                        return;
                    }

                    // Update more available flag.
                    IsMoreAvailable = results.IsMoreAvailable;

                    // Check if any errors occurred during job processing.
                    if (results.Errors?.Any() == true)
                    {
                        // Only the first reported error is shown, even when several jobs failed.
                        var exception = results.Errors.First();

                        switch (exception)
                        {
                            // Case order sets the preference: IPP detailed status text first, then
                            // the gateway error code and description, then the plain exception
                            // message.
                            case IPPException ippEx when !string.IsNullOrEmpty(ippEx.DetailedStatusMessage):
                                // Preference to use the error-details attribute if available.
                                LoadErrorMessage = ippEx.DetailedStatusMessage;
                                break;
                            case HttpRequestException httpEx when
                                httpEx.TryGetGatewayErrorResponse(out var gatewayErr) && gatewayErr != null:
                                LoadErrorMessage = $"{gatewayErr.ErrorCode} - {gatewayErr.ErrorDescription}";
                                break;
                            default:
                                LoadErrorMessage = results.Errors.First().Message;
                                break;
                        }
                    }
                    else
                    {
                        // Deletion of local-only DSR copies runs only when the combined source
                        // reported no errors. A failed or partial remote fetch therefore never
                        // removes local copies.
                        Logger.LogDebug("Received results for job list display");

                        // Remote job load succeeded.

                        await CheckForDeletedGatewayDsrJobs();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Failed to load print jobs");

                    // Abort if a new list load started.
                    if (!IsSameLoad(loadId))
                    {
                        return;
                    }

                    // Set only for the current load. A newer load's error state is not
                    // overwritten.
                    LoadErrorMessage = ex.Message;
                }
            }
            finally
            {
                // Perform any cleanup if this is still the latest load request.
                if (IsSameLoad(loadId))
                {
                    // Only the latest load resets these flags. A stale load that finishes late
                    // must not clear IsLoading or HasPartialResults while a newer load is still
                    // running.
                    IsLoading = false;
                    IsLoadingMore = false;
                    // Clearing this lets "End of List" render again once the load has settled.
                    HasPartialResults = false;

                    // Indicate that internal component state has changed.
                    StateHasChanged();

                    // Inform listener of changed results.  For example, show number of jobs.
                    await OnJobListStatusChanged.InvokeAsync(this);
                }
            }
        }

        /// <summary>
        /// Incremented once per LoadJobsAsync call. Each load keeps its own number, so results,
        /// callbacks and cleanup from an older load can be told apart and dropped.
        /// </summary>
        private int _loadCount = 0;

        /// <summary>
        /// Compare-exchange with the same value on both sides never changes _loadCount; it is only
        /// an atomic read. The result is true only while no later load has incremented the counter
        /// since loadId was issued.
        /// </summary>
        private bool IsSameLoad(int loadId) => loadId == Interlocked.CompareExchange(ref _loadCount, loadId, loadId);

        /// <summary>
        /// Callback method used by the <see cref="ICombinedPrintJobSource" /> to return results
        /// from the remote server batch-by-batch instead of aggregating all jobs before return.
        /// </summary>
        /// <param name="jobs">The list of jobs from the latest retrieval batch.</param>
        /// <param name="loadId">The load ID of the current job list load process.</param>
        private async Task ReceiveJobs(List<IJob> jobs, int loadId)
        {
            // Empty batches cause no re-render, and batches that arrive after a newer load has
            // started are ignored.
            if (jobs.Count == 0 || !IsSameLoad(loadId))
            {
                return;
            }

            // Runs on the component's dispatcher because the job source invokes this callback from
            // its own await chain. The list and render state must be mutated there.
            await InvokeAsync(() =>
            {
                Logger.WithProperty("loadId", loadId)
                    .LogDebug("Received jobs");

                // Update result for indicator display.
                HasPartialResults = true;

                JobCombiner.CombineJobs(_jobs, jobs);

                if (_sortingSupported)
                {
                    // Sort jobs if possible.
                    var method = JobSortComponent.LoadStatus();
                    // Sorting builds a new list and replaces _jobs, so it runs after each batch.
                    // Jobs from later batches end up in sorted order, not appended.
                    _jobs = _jobs.SortJobs(method).ToList();
                }

                // Indicate that internal component state has changed.
                StateHasChanged();
            });
        }

        /// <summary>
        /// Loads the next page of remote jobs matching the current <see cref="Mask" />
        /// configuration from the server.
        /// </summary>
        private async Task LoadMoreJobsAsync()
        {
            // Stops overlapping loads. Without it, each extra click would advance Scroll again and
            // skip a page.
            if (IsLoading)
            {
                return;
            }

            // Update paging mask for next page retrieval.
            Mask.Scroll = Mask.Scroll + (Mask.ItemsPerPage ?? 20);

            // Scroll has just been advanced by one page, using 20 when ItemsPerPage is unset: 0 →
            // 20 → 40. RefreshJobsAsync resets it to 0.
            await LoadJobsAsync(loadingMoreRemote: true);
        }

        /// <summary>
        /// Cancels a queued print job, displaying a confirm dialog to cancel.
        /// </summary>
        /// <param name="j">The remote, local, or combined print job.</param>
        private async Task OnCancelClickedAsync(IJob j)
        {
            // Kept in a field because the dialog result arrives in a separate callback. It is
            // cleared there whichever button was pressed.
            _jobBeingCancelled = j;
            _cancelPrintJobDialog.SetBodyText(L["Are you sure you want to cancel printing document \"{0}\" to printer \"{1}\"?",
                _jobBeingCancelled.Document, _jobBeingCancelled.PrinterName]);

            await JSRuntime.DisplayModalDialogAsync(_cancelPrintJobDialogId);
        }

        /// <summary>
        /// Called after dialog closes.
        /// </summary>
        /// <param name="e">The <see cref="ConfirmationDialogEventArgs" /> arguments.</param>
        /// <returns>A task to await.</returns>
        private async Task OnCancelPrintJobDialogOptionChosenAsync(ConfirmationDialogEventArgs e)
        {
            // Hide the dialog.
            await JSRuntime.CloseModalDialogAsync(_cancelPrintJobDialogId);

            // Cancel the job if the customer agreed.
            if (e.Option == Shared.ConfirmationButtonType.Ok && _jobBeingCancelled != null)
            {
                await this.CancelJobAsync(_jobBeingCancelled);
            }

            // Cleared after any choice, so a later OK cannot cancel a job that was picked earlier.
            _jobBeingCancelled = null;
        }

        /// <summary>
        /// Cancels a given job in the job list and removes it from the UI and job cache (if applicable).
        /// </summary>
        /// <param name="j">The in-progress job obtained using <see cref="OnCancelClickedAsync" />.</param>
        private async Task CancelJobAsync(IJob j)
        {
            // Attempt to cancel remote job.
            var removed = false;
            // Job types other than VPSX and combined jobs fall through with removed still false
            // and stay in the list.
            switch (j)
            {
                // Cancel VPSX jobs by calling VPSX.
                case VpsxPrintJob vpsxJob:
                    removed = await CancelVpsxJobAsync(vpsxJob);
                    break;

                // Cancel managed / combined jobs based on job source.
                case CombinedJob { } cJob:
                    if (cJob.VpsxPrintJob != null)
                    {
                        // A combined job with a remote part is cancelled remotely only; its
                        // managed part and the job cache are left as they are.
                        removed = await CancelVpsxJobAsync(cJob.VpsxPrintJob);
                    }
                    else if (cJob.ManagedJob != null)
                    {
                        if (cJob.ManagedJob.IsGatewayDsr)
                        {
                            try
                            {
                                await SystemServiceIpc.CancelDirectSecureReleaseAsync(cJob.ManagedJob.Id.PrinterId.Bucket,
                                    cJob.ManagedJob.Id.PrinterId.PrinterName, cJob.ManagedJob.Id.JobId);

                                removed = true;
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(ex, "Failed to cancel local-only DSR job");

                                // Show error.
                                await JSRuntime.DisplayErrorAsync("Personal Print Manager Error",
                                    L["Failed to cancel print job"], ex);
                            }
                        }
                        else
                        {
                            // It is otherwise safe to cancel the managed jobs.
                            removed = true;
                        }

                        // The cache is updated only after a DSR cancel succeeded, or for managed
                        // jobs that needed no IPC call.
                        if (removed)
                        {
                            // Also remove from job cache.
                            await JobCache.CancelJobAsync(cJob.ManagedJob);
                        }
                    }
                    break;
            }

            // Remove from UI.
            if (removed)
            {
                // Removal is by reference. The EventCallback created with this component as
                // receiver re-renders the list afterwards, so no StateHasChanged is needed here.
                _jobs.Remove(j);
            }
        }

        private async Task<bool> CancelVpsxJobAsync(VpsxPrintJob job)
        {
            // The error dialog and the returned flag come from the same result. The job is removed
            // only when JobCancelled is true, whether or not an error was shown.
            var results = await job.CancelAsync(RemoteJobSource, Logger);

            // Show an error if one occurred.
            if (results.Exception != null)
            {
                await JSRuntime.DisplayErrorAsync("Personal Print Manager Error",
                    L["Failed to cancel print job"], results.Exception);
            }

            // Job was canceled.
            return results.JobCancelled;
        }

        /// <summary>
        /// Called when a print job is updated or added.
        /// </summary>
        private async void JobUpdated(object sender, ManagedJob job)
        {
            // Called from the job cache's event, which runs outside this component's dispatcher.
            // The list is changed inside InvokeAsync for that reason.
            await InvokeAsync(() =>
            {
                if (IsLoading)
                {
                    // An update during a load counts as partial results, so "End of List" stays
                    // hidden until the load's cleanup runs.
                    HasPartialResults = true;
                }

                // A job belongs to this view when all printers are listed, or when its IPP URL
                // matches the printer's IPP URL case-insensitively. The comparison falls back to
                // PrinterUri when the printer has no URL. A job without a URL never matches.
                var findPrinter = Mask.AllPrinters ||
                                  (job.Printer?.VpsxIppUrl?.Equals(Printer?.VpsxPrinter?.IppUrl ?? PrinterUri,
                                      StringComparison.OrdinalIgnoreCase) ?? false);
                // Jobs are matched by the string form of their IDs. Only combined jobs with a
                // managed part are considered.
                var existingJob = _jobs.OfType<CombinedJob>()
                    .FirstOrDefault(cj => cj.ManagedJob != null && cj.ManagedJob.Id.ToString().Equals(job.Id.ToString()));

                // A finished job is dropped from the list. Any other update replaces the managed
                // part in place, keeping the same CombinedJob instance and so the same render key.
                var deliveredOrCanceled = job.IsCanceled || job.IsDelivered; // Complete job according to API.
                if (existingJob != null)
                {
                    // Remove job in progress from job list.
                    if (deliveredOrCanceled)
                    {
                        _jobs.Remove(existingJob);
                    }
                    else
                    {
                        // New jobs are added only when unfinished, for this printer and matching
                        // the mask. They go to the top unsorted, even when sorting is supported.
                        existingJob.ManagedJob = job;
                    }
                }
                else if (!deliveredOrCanceled && findPrinter && Mask.IsMatch(job))
                {
                    // Add job in progress to job list.
                    _jobs.Insert(0, new CombinedJob() { ManagedJob = job });
                }

                // Indicate that UI state has changed.
                StateHasChanged();
            });
        }

        private async Task RetryJobAsync(IJob job)
        {
            // Only combined jobs with a managed part can be retried. Other jobs are ignored.
            if (job is not CombinedJob { ManagedJob: { } managedJob })
            {
                return;
            }

            var result = await PrintService.RetryAsync(managedJob);
            if (result.Successful)
            {
                _jobs.Remove(job);
            }
        }

        private async Task OnJobDetailsAsync(IJob job)
        {
            // Details exist only for jobs with a VPSX part. For managed-only jobs no dialog is
            // opened.
            switch (job)
            {
                case VpsxPrintJob vpsxJob:
                    _jobDetailsDialog.UpdateJob(vpsxJob);
                    break;
                case CombinedJob { VpsxPrintJob: { } } combinedJob:
                    _jobDetailsDialog.UpdateJob(combinedJob.VpsxPrintJob);
                    break;
                default:
                    return;
            }

            await JSRuntime.DisplayModalDialogAsync(_jobDetailsDialog.DialogId);
        }

        private async Task OnJobDetailsDialogOptionChosenAsync(ConfirmationDialogEventArgs e)
        {
            // Hide the dialog.
            await JSRuntime.CloseModalDialogAsync(_jobDetailsDialog.DialogId);
        }

        private async Task OnJobDownloadAsync(IJob job)
        {
            // Only plain VPSX jobs can be downloaded. Combined jobs are ignored even when they
            // hold a VPSX part.
            if (job is not VpsxPrintJob vpsxJob)
            {
                return;
            }

            _jobDownloadDialog.SetJob(vpsxJob);
            await JSRuntime.DisplayModalDialogAsync(_jobDownloadDialog.DialogId);
        }

        private async Task OnJobDownloadDialogOptionChosenAsync(ConfirmationDialogEventArgs e, bool jobComplete)
        {
            // The list is reloaded only when the download completed the job. The dialog closes
            // after the reload finishes.
            if (jobComplete)
            {
                await LoadJobsAsync();
            }

            // Hide the dialog.
            await JSRuntime.CloseModalDialogAsync(_jobDownloadDialog.DialogId);
        }

        private async Task OnLocalReleaseAsync(IJob job)
        {
            // Plain managed jobs are used directly. Other job types are resolved through
            // GetManagedJob.
            var managedJob = job as ManagedJob;
            managedJob ??= job.GetManagedJob();

            _localReleaseDialog.SetJob(managedJob);
            // The dialog is reset before it is shown so state from a previous release does not
            // carry over.
            await _localReleaseDialog.ResetStateAsync();
            await JSRuntime.DisplayModalDialogAsync(_localReleaseDialog.DialogId);
        }

        private async Task OnLocalReleaseDialogOptionChosenAsync(ConfirmationDialogEventArgs e)
        {
            // Hide the dialog.
            await JSRuntime.CloseModalDialogAsync(_localReleaseDialog.DialogId);
            // Only a confirmed release reloads the list. Closing the dialog leaves the list
            // unchanged.
            if (e.Option == ConfirmationButtonType.Ok)
            {
                await LoadJobsAsync();
            }
        }

        /// <summary>
        /// Only managed parts of combined jobs are candidates. Deleted jobs stay in _jobs;
        /// BuildRenderTree hides them under the same configuration flag.
        /// </summary>
        private async Task CheckForDeletedGatewayDsrJobs()
        {
            // Determine candidate jobs for deletion.
            var deleteJobs = _jobs.Where(j => j.IsLocalOnlyGatewayDsr())
                .Select(j => (j as CombinedJob)?.ManagedJob)
                .Where(j => j != null)
                .ToList();

            // Abort if no jobs require removal.
            if (deleteJobs.Count == 0)
            {
                return;
            }

            // Respect configuration option to delete jobs.
            if (!_printConfigMonitor.CurrentValue.DSR.DeleteIfLocalOnly)
            {
                Logger.WithProperty("jobCount", deleteJobs.Count)
                    .LogTrace(
                        "Skipping deletion of local-only Gateway DSR jobs due to `DeleteIfLocalOnly` flag being disabled");
                return;
            }

            // Remove local-only Gateway DSR jobs (to maintain parity with server data).
            foreach (var job in deleteJobs)
            {
                // Each deletion is tried on its own. One IPC failure is logged and does not stop
                // the rest.
                try
                {
                    Logger.WithProperty("jobId", job.Id.ToString())
                        .LogInformation("Deleting local copy of DSR job that is no longer available via the Gateway");

                    await SystemServiceIpc.CancelDirectSecureReleaseAsync(job.Id.PrinterId.Bucket,
                        job.Id.PrinterId.PrinterName, job.Id.JobId);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Failed to delete local-only DSR job");
                }
            }
        }

        public void Dispose()
        {
            // Unsubscribing stops the cache from holding this component alive and calling
            // StateHasChanged after disposal.
            JobCache.JobUpdated -= JobUpdated;
        }
    }
}
