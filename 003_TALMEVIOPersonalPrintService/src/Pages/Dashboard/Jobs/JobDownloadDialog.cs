/*
 * Renders a large static confirmation modal that delivers one print-server job to a local printer:
 * the user picks a printer, presses Print, and the dialog shows server-processing, download and
 * spool progress. OnInitializedAsync loads the printer lists and subscribes to the downloader's
 * JobProgressUpdated event, and the owner then calls SetJob to load a job and reset state. Print
 * hands the job to IJobDownloader on a thread-pool task, along with two Progress reporters whose
 * handlers throttle reports and refresh the status text and the progress bar. The progress event
 * replaces the shared _jobStatus and rebuilds the buttons. Cancel either cancels the running job
 * or passes the choice and a completion flag to the parent.
 */
using TALMEVIO.IO;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs;

/// <summary>
/// Implements IDisposable so that the JobProgressUpdated subscription made in OnInitializedAsync is
/// removed when the component goes away.
/// </summary>
public class JobDownloadDialog : ComponentBase, IDisposable
{
    [Inject] private TimeProvider TimeProvider { get; set; }
    [Inject] private IStringLocalizer<Localization> L { get; set; }
    [Inject] private IPrintServerPrinterSource VpsxPrinterSource { get; set; }
    [Inject] private IPrintServerJobSource VpsxPrintJobSource { get; set; }
    [Inject] private ILogger<JobsDisplayComponent> Logger { get; set; }
    [Inject] private ILocalVpsxPrinterSource LocalVpsxPrinterSource { get; set; }
    [Inject] private ILocalPrinterSource LocalPrinterSource { get; set; }
    [Inject] private IJobDownloader JobDownloader { get; set; }
    [Inject] private IDefaultPrinterManager DefaultPrinterManager { get; set; }

    /// <summary>
    /// Receives the Cancel/Close choice together with the job's IsComplete flag; it is raised only
    /// when Cancel is pressed while the job is not cancelable.
    /// </summary>
    [Parameter] public EventCallback<(ConfirmationDialogEventArgs, bool)> OnOptionChosenAsync { get; set; }

    public string DialogId { get; } = "job-download-dialog";
    private ConfirmationModalDialog _dialog;
    private ProgressBarComponent _progressBar;
    /// <summary>
    /// While null, the body renders nothing and the header carries no spool id.
    /// </summary>
    private VpsxPrintJob _job { get; set; }
    /// <summary>
    /// Null until SetJob runs, yet the button handler and UpdateOptions read it, so SetJob has to
    /// come before the dialog is used.
    /// </summary>
    private JobStatus _jobStatus { get; set; }
    /// <summary>
    /// The same list instance is passed to the modal as Options; UpdateOptions clears and refills
    /// it in place rather than replacing it.
    /// </summary>
    private List<ConfirmationDialogOption> _dialogOptions = new List<ConfirmationDialogOption>();

    private IEnumerable<LocalPrinter> _localPrinters = new List<LocalPrinter>();
    private IEnumerable<LocalVpsxPrinter> _localVpsxPrinters = new List<LocalVpsxPrinter>();
    private bool _isCanceled = false;
    /// <summary>
    /// Start at MinValue so the first progress report of each kind always passes the half-second
    /// throttle.
    /// </summary>
    private DateTime _lastDownloadProgressUpdate = DateTime.MinValue;
    private DateTime _lastSpoolProgressUpdate = DateTime.MinValue;
    
    private int _downloadProgressPercentage = 0;
    private int _spoolProgressPercentage = 0;
    private string _statusMessage = string.Empty;
    private string _selectedLocalPrinter;
    private bool _useSeparators;
    /// <summary>
    /// Format for the disabled header entries that split the select into unmanaged and managed
    /// groups.
    /// </summary>
    private const string _printerSeparator = "----- {0} -----";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ConfirmationModalDialog>(0);
        builder.AddComponentParameter(1, "DialogId", DialogId);
        builder.AddComponentParameter(2, "DialogSize", DialogSize.Large);
        builder.AddComponentParameter(3, "Static", true);
        builder.AddComponentParameter(4, "Options", _dialogOptions);
        builder.AddComponentParameter(5, "OnOptionChosenAsync",
            EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnOptionChosenInternalAsync));
        builder.AddAttribute(6, "HeaderContent", (RenderFragment)RenderHeader);
        builder.AddAttribute(7, "BodyContent", (RenderFragment)RenderBody);
        builder.AddComponentReferenceCapture(8, value => _dialog = (ConfirmationModalDialog)value);
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h1");
        builder.AddAttribute(1, "class", "modal-title");
        builder.AddContent(2, L["Local Delivery"].Value);
        builder.AddContent(3, " ");
        builder.AddContent(4, _job == null ? string.Empty : $"- Spool ID {_job.SpoolId}");
        builder.CloseElement();
    }

    private void RenderBody(RenderTreeBuilder builder)
    {
        if (_job == null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-column");

        builder.OpenElement(2, "h5");
        builder.AddAttribute(3, "id", "job-download-job-card");
        builder.AddAttribute(4, "class", "font-weight-bold");
        builder.AddContent(5, _job.Document);
        builder.CloseElement();

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "id", "job-download-select-printer");
        builder.AddAttribute(8, "class", "d-flex flex-row align-items-center mt-3");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "mr-3");
        builder.OpenElement(11, "span");
        builder.AddContent(12, L["Select local printer"].Value);
        builder.AddContent(13, ": ");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.OpenElement(15, "select");
        builder.AddAttribute(16, "class", "form-control w-auto");
        builder.AddAttribute(17, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnPrintLocalPrinterChanged));

        // Printers are emitted in two passes, unmanaged first, then managed, and each group keeps
        // the display-name order from OnInitializedAsync.
        if (_useSeparators)
        {
            builder.OpenComponent<SelectOption>(18);
            builder.AddComponentParameter(19, "Text", string.Format(_printerSeparator, L["Not Managed"]));
            builder.AddComponentParameter(20, "Disabled", true);
            builder.CloseComponent();
        }

        foreach (var localPrinter in _localPrinters)
        {
            if (IsManagedPrinter(localPrinter))
            {
                continue;
            }

            builder.OpenComponent<SelectOption>(21);
            builder.AddComponentParameter(22, "Value", localPrinter.FullName);
            builder.AddComponentParameter(23, "Text", GetPrinterDisplayText(localPrinter));
            builder.AddComponentParameter(24, "SelectedValue", _selectedLocalPrinter);
            builder.CloseComponent();
        }

        if (_useSeparators)
        {
            builder.OpenComponent<SelectOption>(25);
            builder.AddComponentParameter(26, "Text", string.Format(_printerSeparator, L["Managed"]));
            builder.AddComponentParameter(27, "Disabled", true);
            builder.CloseComponent();
        }

        foreach (var localPrinter in _localPrinters)
        {
            if (!IsManagedPrinter(localPrinter))
            {
                continue;
            }

            builder.OpenComponent<SelectOption>(28);
            builder.AddComponentParameter(29, "Value", localPrinter.FullName);
            builder.AddComponentParameter(30, "Text", GetPrinterDisplayText(localPrinter));
            builder.AddComponentParameter(31, "SelectedValue", _selectedLocalPrinter);
            builder.CloseComponent();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The progress section exists only while there is a status message, so _progressBar stays
        // null until a status first appears.
        if (!string.IsNullOrEmpty(_statusMessage))
        {
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "id", "job-download-progress");
            builder.AddAttribute(34, "class", "d-flex flex-column my-3 mx-auto w-75");

            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "d-flex m-2 justify-content-center");
            builder.OpenElement(37, "span");
            builder.AddAttribute(38, "class", "font-weight-bold");
            // The status text is used as a localization key; downloader error texts with no
            // resource entry are shown as they are, because IStringLocalizer returns the key when
            // nothing is found.
            builder.AddContent(39, L[_statusMessage].Value);
            builder.CloseElement();

            // IsDownloading is checked first, so the download percentage wins if both flags are
            // set.
            if (_jobStatus.IsDownloading)
            {
                builder.OpenElement(40, "span");
                builder.AddAttribute(41, "class", "font-weight-bold");
                builder.AddContent(42, ": ");
                builder.AddContent(43, _downloadProgressPercentage);
                builder.AddContent(44, "%");
                builder.CloseElement();
            }
            else if (_jobStatus.IsSpooling)
            {
                builder.OpenElement(45, "span");
                builder.AddAttribute(46, "class", "font-weight-bold");
                builder.AddContent(47, ": ");
                builder.AddContent(48, _spoolProgressPercentage);
                builder.AddContent(49, "%");
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.OpenElement(50, "div");
            builder.AddAttribute(51, "class", "d-flex flex-column");
            builder.OpenComponent<ProgressBarComponent>(52);
            builder.AddComponentReferenceCapture(53, value => _progressBar = (ProgressBarComponent)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
    }

    /// <summary>
    /// A printer counts as managed when its FullName exactly matches the LocalPrinter of any local
    /// VPSX printer.
    /// </summary>
    private bool IsManagedPrinter(LocalPrinter localPrinter)
    {
        return _localVpsxPrinters.Any(p => p.LocalPrinter.FullName == localPrinter.FullName);
    }

    /// <summary>
    /// Keeps only the text after the last backslash, e.g. a display name "\\srv\Office" becomes
    /// "Office"; names without a backslash are returned unchanged.
    /// </summary>
    private static string GetPrinterDisplayText(LocalPrinter localPrinter)
    {
        var text = localPrinter.DisplayName;
        if (text.Contains("\\"))
        {
            text = text.Substring(text.LastIndexOf("\\", StringComparison.Ordinal) + 1);
        }

        return text;
    }

    protected override async Task OnInitializedAsync()
    {
        // OrderBy is deferred, so the sort runs again each time the sequence is enumerated during
        // rendering or in Count().
        _localPrinters = (await LocalPrinterSource.GetLocalPrintersAsync()).OrderBy(lp => lp.DisplayName);
        _localVpsxPrinters = (await LocalVpsxPrinterSource.GetLocalVpsxPrintersAsync()).ToList();

        // The stored default printer is preferred, then the first printer by display name; with no
        // printers the selection is null and Print stays disabled.
        _selectedLocalPrinter = await DefaultPrinterManager.GetDefaultPrinterAsync() ?? _localPrinters.FirstOrDefault()?.FullName;
        JobDownloader.JobProgressUpdated += JobDownloaderOnJobProgressUpdated;
        // Separators appear only when both groups can be non-empty: e.g. 2 VPSX and 5 local
        // printers gives true, while 0 VPSX, or equal counts, gives false. Counts are compared,
        // not membership.
        _useSeparators = _localVpsxPrinters.Any() && _localPrinters.Count() > _localVpsxPrinters.Count();
    }

    /// <summary>
    /// Called by the owner for each job; it resets every per-job field and rebuilds the buttons, so
    /// a reused dialog does not show the previous job's progress.
    /// </summary>
    public void SetJob(VpsxPrintJob job)
    {
        _job = job;

        _jobStatus = new JobStatus();
        _isCanceled = false;
        _downloadProgressPercentage = 0;
        _spoolProgressPercentage = 0;
        _statusMessage = string.Empty;
        
        UpdateOptions();
        StateHasChanged();
    }

    private async Task OnOptionChosenInternalAsync(ConfirmationDialogEventArgs e)
    {
        // Ok only starts the download and returns; progress then arrives through the reporters and
        // the progress event.
        if (e.Option == ConfirmationButtonType.Ok)
        {
            StartJobDownload();
        }
        else if (e.Option == ConfirmationButtonType.Cancel)
        {
            // The Cancel button doubles as Close: it cancels a running cancelable job, and
            // otherwise closes by notifying the parent.
            if (_jobStatus.IsCancelable)
            {
                await CancelJobDownload();
            }
            else
            {
                await OnOptionChosenAsync.InvokeAsync((e, _jobStatus.IsComplete));
            }
        }
    }

    /// <summary>
    /// Rebuilds the buttons from _jobStatus. Print is left out once the job is complete. The second
    /// button is Close while idle, and a red Cancel while any step is running.
    /// </summary>
    private void UpdateOptions()
    {
        _dialogOptions.Clear();

        if (!_jobStatus.IsComplete)
        {
            // Print is disabled when no printer is selected or a step is running, but once
            // _isCanceled is true it is enabled whatever those conditions are.
            _dialogOptions.Add(new ConfirmationDialogOption()
            {
                ButtonType = ConfirmationButtonType.Ok,
                ButtonLabel = "Print",
                ButtonIcon = "bi-printer",
                ButtonTitle = "Download and print locally",
                Disabled = (!IsValidPrinterSelected() || IsJobProcessing() || _jobStatus.IsComplete) && !_isCanceled
            });
        }


        if (!IsJobProcessing())
        {
            _dialogOptions.Add(new ConfirmationDialogOption()
            {
                ButtonType = ConfirmationButtonType.Cancel,
                ButtonLabel = "Close",
                ButtonIcon = "bi-x-circle"
            });
        }
        else
        {
            _dialogOptions.Add(new ConfirmationDialogOption()
            {
                ButtonType = ConfirmationButtonType.Cancel,
                ButtonLabel = "Cancel",
                ButtonIcon = "bi-x-circle",
                ButtonColor = ConfirmationButtonColor.Danger,
                Disabled = !_jobStatus.IsCancelable
            });
        }
    }

    
    /// <summary>
    /// async void because it is an event handler. InvokeAsync moves the work onto the component's
    /// dispatcher, since the downloader can raise the event from the Task.Run thread. Events for
    /// other jobs, or with a null status, are ignored.
    /// </summary>
    private async void JobDownloaderOnJobProgressUpdated(VpsxPrintJob job, JobStatus jobStatus)
    {
        await InvokeAsync(() =>
        {
            if (_job == null || _job.GlobalId != job.GlobalId || jobStatus == null)
            {
                return;
            }

            _jobStatus = jobStatus;
            // This changes the downloader's own status object, which is now shared with this
            // component; the download handler sets the flag again on its next accepted report.
            jobStatus.IsDownloading = false;
            
            UpdateOptions();
            UpdateDeliveryStatus();

            StateHasChanged();
        });
    }

    /// <summary>
    /// Picks one message by priority: download error, spool error, completed, canceled, server
    /// processing, downloading, spooling. It then sets the bar colour (error, success, or primary)
    /// and a fill that gives each stage half the bar.
    /// </summary>
    private void UpdateDeliveryStatus()
    {
        _statusMessage = string.Empty;
        if (!string.IsNullOrEmpty(_jobStatus.DownloadErrorText))
        {
            _statusMessage = _jobStatus.DownloadErrorText;
        }
        else if (!string.IsNullOrEmpty(_jobStatus.SpoolErrorText))
        {
            _statusMessage = _jobStatus.SpoolErrorText;
        }
        else if (_jobStatus.IsComplete)
        {
            _statusMessage = "Local Delivery completed";
        }
        else if (_isCanceled)
        {
            _statusMessage = "Local Delivery canceled";
        }
        else if (_jobStatus.IsServerProcessing)
        {
            _statusMessage = "Waiting for print server to process file...";
        }
        else if (_jobStatus.IsDownloading)
        {
            _statusMessage = "Downloading";
        }
        else if (_jobStatus.IsSpooling)
        {
            _statusMessage = "Spooling";
        }

        // Asks for a render so the progress section can appear; until the bar's reference has been
        // captured, the bar settings below are skipped and applied on a later call.
        StateHasChanged();
        if (_progressBar == null)
        {
            return;
        }
        
        if (_jobStatus.IsDownloadFailed || 
            _jobStatus.IsSpoolFailed || 
            _isCanceled ||
            !string.IsNullOrEmpty(_jobStatus.DownloadErrorText) ||
            !string.IsNullOrEmpty(_jobStatus.SpoolErrorText))
        {
            _progressBar.SetProgressStatus(ProgressBarComponent.ProgressStatusType.Error);
        }
        else if (_jobStatus.IsComplete)
        {
            _progressBar.SetProgressStatus(ProgressBarComponent.ProgressStatusType.Success);
        }
        else
        {
            _progressBar.SetProgressStatus(ProgressBarComponent.ProgressStatusType.Primary);
        }
        
        if (_jobStatus.IsServerProcessing)
        {
            _progressBar.SetProgressPercentage(0);
            _progressBar.SetIsAnimated(true);
        }
        else if (_jobStatus.IsDownloading)
        {
            // Download fills the first half, e.g. 60% downloaded shows 30.
            _progressBar.SetProgressPercentage(_downloadProgressPercentage / 2);
        }
        else if (_jobStatus.IsSpooling)
        {
            // Spooling fills the second half, e.g. 40% spooled shows 20 + 50 = 70.
            _progressBar.SetProgressPercentage(_spoolProgressPercentage / 2 + 50);
        }
        else
        {
            // Every other state, such as complete, failed, or idle before processing starts, shows
            // a full bar without animation.
            _progressBar.SetProgressPercentage(100);
            _progressBar.SetIsAnimated(false);
        }
        
        StateHasChanged();
    }

    /// <summary>
    /// Throttles download reports: a report arriving under 0.5 s after the last accepted one is
    /// dropped unless it is the final one (BytesStreamed equal to TotalBytes), so 100% is always
    /// shown.
    /// </summary>
    private void DownloadProgressHandler(StreamProgress streamProgress)
    {
        var now = TimeProvider.GetUtcNow().DateTime;
        var timeSinceLastUpdate = now - _lastDownloadProgressUpdate;
        
        // If it's not the end of file and we don't want to spam progress, return
        if (streamProgress.BytesStreamed < streamProgress.TotalBytes && timeSinceLastUpdate.TotalSeconds < 0.5)
        {
            return;
        }

        _lastDownloadProgressUpdate = now;
        
        InvokeAsync(() =>
        {
            // The first accepted byte report ends the server-processing stage and moves the UI
            // into the download stage.
            _jobStatus.IsServerProcessing = false;
            _jobStatus.IsDownloading = true;
            
            // Multiplying by 100L keeps the product in 64-bit, e.g. 1,500 of 3,000 bytes gives 50.
            // An unknown or zero total shows 100, and the result is capped at 100.
            var percentage = streamProgress.TotalBytes > 0
                ? Math.Min((int) (streamProgress.BytesStreamed * 100L / streamProgress.TotalBytes), 100)
                : 100;
            _downloadProgressPercentage = percentage;
            UpdateDeliveryStatus();
        });
    }

    /// <summary>
    /// Same throttle and percentage rule as the download handler, with its own timestamp so that
    /// the two streams do not suppress each other.
    /// </summary>
    private void SpoolProgressHandler(StreamProgress streamProgress)
    {
        var now = TimeProvider.GetUtcNow().DateTime;
        var timeSinceLastUpdate = now - _lastSpoolProgressUpdate;
        
        // If it's not the end of file and we don't want to spam progress, return
        if (streamProgress.BytesStreamed < streamProgress.TotalBytes && timeSinceLastUpdate.TotalSeconds < 0.5)
        {
            return;
        }

        _lastSpoolProgressUpdate = now;
        
        InvokeAsync(() =>
        {
            // Clearing IsDownloading switches the bar to the spool half; IsSpooling itself comes
            // from the downloader's status.
            _jobStatus.IsDownloading = false;

            var percentage = streamProgress.TotalBytes > 0
                ? Math.Min((int) (streamProgress.BytesStreamed * 100L / streamProgress.TotalBytes), 100)
                : 100;
            _spoolProgressPercentage = percentage;
            UpdateDeliveryStatus();
        });
    }

    /// <summary>
    /// Only the field changes here; Print's enabled state is recalculated the next time
    /// UpdateOptions runs, from SetJob or a progress event.
    /// </summary>
    private void OnPrintLocalPrinterChanged(ChangeEventArgs e)
    {
        _selectedLocalPrinter = e.Value.ToString();
    }

    /// <summary>
    /// Returns without waiting: the download and print run on the thread pool, and this component
    /// learns of results only through the reporters and JobProgressUpdated.
    /// </summary>
    private void StartJobDownload()
    {
        _isCanceled = false;
        _downloadProgressPercentage = 0;
        _spoolProgressPercentage = 0;

        // The Progress instances are created on the component's context and forward each report to
        // the handlers, which still wrap state changes in InvokeAsync.
        var downloadProgress = new Progress<StreamProgress>(DownloadProgressHandler);
        var spoolProgress = new Progress<StreamProgress>(SpoolProgressHandler);
        
        Task.Run(async () =>
        {
            await JobDownloader.StartDownloadAndPrintAsync(_job, _selectedLocalPrinter, downloadProgress, spoolProgress);
        });
    }

    /// <summary>
    /// Stores the downloader's answer on whether the cancel took effect; the "canceled" text and
    /// error bar show up on the next status refresh.
    /// </summary>
    private async Task CancelJobDownload()
    {
        _isCanceled = await JobDownloader.CancelAsync(_job);
    }

    private bool IsValidPrinterSelected()
    {
        return !string.IsNullOrEmpty(_selectedLocalPrinter);
    }

    /// <summary>
    /// A job counts as processing in any of the three active stages; this decides between Close and
    /// Cancel and disables Print.
    /// </summary>
    private bool IsJobProcessing()
    {
        return _jobStatus.IsServerProcessing || _jobStatus.IsDownloading || _jobStatus.IsSpooling;
    }
    
    /// <summary>
    /// Without this the downloader would keep a reference to the disposed component and keep
    /// calling it.
    /// </summary>
    public void Dispose()
    {
        JobDownloader.JobProgressUpdated -= JobDownloaderOnJobProgressUpdated;
    }
}
