/*
 * Backs a Blazor dialog that installs one VPSX printer and shows buttons, a progress bar, a status
 * message and an install log while it runs. A caller passes a printer through SetPrinter or
 * SetPrinterAsync, which reset all state and rebuild the buttons. Choosing Yes, or calling
 * SetPrinterAsync with PromptUser false, runs BeginAddAsync. BeginAddAsync subscribes to the
 * mapping source's status and log events for the length of one AddPrinterAsync call, and notifies
 * the parent before and after. The event handlers run through InvokeAsync and ignore events for
 * other IppUrls. UpdateOptions must follow every change to IsAdding, IsAddFailed or IsAddComplete,
 * because the buttons are derived from those flags.
 */
namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard
{
  using TALMEVIO.Logging.Structured;
  using TALMEVIO.PersonalPrint.Service.Areas.User.Services;
  using TALMEVIO.PersonalPrint.Service.Configuration;
  using TALMEVIO.PersonalPrint.Service.Models.VPSX;
  using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
  using TALMEVIO.PersonalPrint.Service.Shared;
  using Microsoft.AspNetCore.Components;
  using Microsoft.Extensions.Localization;
  using Microsoft.Extensions.Logging;
  using Microsoft.Extensions.Options;
  using Microsoft.JSInterop;
  using System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  using System.Text;
  using System.Threading.Tasks;

  /// <summary>
  /// Provices progress and best state for adding printers.
  /// </summary>
  /// <seealso cref="ComponentBase" />
  public partial class AddPrinterDialog
  {
    /// <summary>
    /// Raised after ResetState whenever any option other than Yes is chosen, passing the dialog's
    /// event args on unchanged.
    /// </summary>
    [Parameter]
    public EventCallback<ConfirmationDialogEventArgs> OnOptionChosenAsync { get; set; }

    /// <summary>
    /// Raised twice for each add attempt: once with Installing true before AddPrinterAsync starts,
    /// and once in the finally block with Installing false and AlreadyInstalled set only when the
    /// add succeeded.
    /// </summary>
    [Parameter]
    public EventCallback<PrinterInstallStatus> OnInstallStatusChanged { get; set; }

    [Inject]
    private IOptionsMonitor<CustomizationConfiguration> Customizations { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    /// <summary>
    /// Performs the add and raises the status and log events. BeginAddAsync subscribes to those
    /// events only for the duration of a single add.
    /// </summary>
    [Inject]
    private ILocalVpsxPrinterMappingSource LocalVpsxPrintersMapping { get; set; }

    [Inject]
    private ILogger<AddPrinterDialog> Logger { get; set; }

    [Inject]
    private IStringLocalizer<PersonalPrint.Service.Localization> L { get; set; }

    [Parameter]
    public bool AllowShowDetails { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the user should be prompted in a dialog.
    /// </summary>
    [Parameter]
    public bool PromptUser { get; set; } = true;

    /// <summary>
    /// Filled in place by UpdateOptions and cleared first each time, so it holds only the buttons
    /// for the current flags.
    /// </summary>
    private List<ConfirmationDialogOption> _dialogOptions = new();

    public string DialogId { get; } = "add-printer-dialog";

    /// <summary>
    /// ResetState replaces this with an empty printer, so it is not null after a reset, but its
    /// IppUrl may still be empty.
    /// </summary>
    private VpsxPrinter Printer { get; set; } = new();

    private bool MakeDefault { get; set; }

    private bool IsAdding { get; set; }

    private bool IsAddComplete { get; set; }

    private bool IsAddFailed { get; set; }

    private string StatusMessage { get; set; } = "";

    private bool IsShowingDetails { get; set; }

    /// <summary>
    /// Accumulates the install log text. LogLineNumber holds the highest log line number appended
    /// so far.
    /// </summary>
    private StringBuilder Log { get; set; } = new();

    private int LogLineNumber { get; set; }

    private ConfirmationModalDialog _dialog;

    private ProgressBarComponent _progressBar;

    /// <summary>
    /// While details are visible, each render asks page script to scroll the "install-log" element.
    /// The returned task is discarded, so rendering does not wait on the script.
    /// </summary>
    protected override Task OnAfterRenderAsync(bool firstRender)
    {
      if (IsShowingDetails)
      {
        // Always scroll to bottom as new content is updated
        _ = JSRuntime.InvokeAsync<string>("scrollToBottom", "install-log");
      }

      return base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Sets the printer to prompt for installing.
    /// </summary>
    /// <param name="p">The printer to install.</param>
    public void SetPrinter(VpsxPrinter p)
    {
      // ResetState must run before the assignment, because it replaces Printer with an empty one
      // and clears the previous printer's log and flags.
      ResetState();
      Printer = p;
      MakeDefault = false;

      // With fresh state and PromptUser true, this yields Add Printer plus Cancel when
      // Printer.Connect is true, or only Cancel when it is false.
      UpdateOptions();

      StateHasChanged();
    }

    /// <summary>
    /// Works like SetPrinter but keeps makeDefault. When PromptUser is false, it opens the modal
    /// through JS and then awaits the whole add.
    /// </summary>
    public async Task SetPrinterAsync(VpsxPrinter p, bool makeDefault = false)
    {
      ResetState();
      Printer = p;
      MakeDefault = makeDefault;

      UpdateOptions();

      StateHasChanged();

      // If user is not being prompted, show dialog and begin add immediately
      if (!PromptUser)
      {
        await JSRuntime.DisplayModalDialogAsync(DialogId);

        await BeginAddAsync();
      }
    }

    /// <summary>
    /// Reattaches to an install the mapping source already knows about for the current IppUrl. A
    /// stored log replaces the local one and sets LogLineNumber, so later log events only add newer
    /// lines. A stored status is replayed through InstallStatusChanged, and then BeginAddAsync
    /// runs, which calls AddPrinterAsync again for the same URL.
    /// </summary>
    public async Task CheckForExistingInstallAsync()
    {
      if (string.IsNullOrEmpty(Printer?.IppUrl))
      {
        return;
      }

      // Check if add was in progress for this printer and copy the log over
      if (LocalVpsxPrintersMapping.TryGetCurrentLog(Printer.IppUrl, out var log, out var lineNum))
      {
        // Log and LogLineNumber are changed through InvokeAsync, the same context the log event
        // handler uses.
        await InvokeAsync(() =>
        {
          Log.Clear();
          Log.Append(log);
          LogLineNumber = lineNum;
          StateHasChanged();
        });
      }

      // Check the last status message for this printer and copy that over
      if (LocalVpsxPrintersMapping.TryGetCurrentAddStatus(Printer.IppUrl, out var status))
      {
        // Course the dialog through the last known status
        InstallStatusChanged(LocalVpsxPrintersMapping, status);

        await InvokeAsync(BeginAddAsync);
      }
    }

    /// <summary>
    /// Prompt phase (PromptUser true, not adding, not failed) offers Add Printer when
    /// Printer.Connect is true, plus Cancel. Every other state gets a single Close, disabled until
    /// IsAddComplete is set. Example: PromptUser false, IsAdding true, IsAddComplete false gives
    /// one disabled Close.
    /// </summary>
    private void UpdateOptions()
    {
      _dialogOptions.Clear();

      // Config option to allow install without prompt
      if (PromptUser && !IsAdding && !IsAddFailed)
      {
        if (Printer.Connect)
        {
          _dialogOptions.Add(new ConfirmationDialogOption
          {
            ButtonType = ConfirmationButtonType.Yes,
            ButtonLabel = "Add Printer"
          });
        }

        _dialogOptions.Add(new ConfirmationDialogOption
        {
          ButtonType = ConfirmationButtonType.Cancel,
          ButtonLabel = "Cancel",
          ButtonColor = ConfirmationButtonColor.Danger
        });
      }
      else
      {
        if (!IsAddComplete)
        {
          _dialogOptions.Add(new ConfirmationDialogOption
          {
            ButtonType = ConfirmationButtonType.Ok,
            ButtonLabel = "Close",
            Disabled = true
          });
        }
        else
        {
          _dialogOptions.Add(new ConfirmationDialogOption
          {
            ButtonType = ConfirmationButtonType.Ok,
            ButtonLabel = "Close"
          });
        }
      }
    }

    /// <summary>
    /// Yes starts the add and does not notify the parent here. Every other option resets the dialog
    /// and forwards the event.
    /// </summary>
    private async Task OnOptionChosenInternalAsync(ConfirmationDialogEventArgs e)
    {
      if (e.Option == ConfirmationButtonType.Yes)
      {
        await BeginAddAsync();
      }
      else
      {
        ResetState();
        await OnOptionChosenAsync.InvokeAsync(e);
      }
    }

    private async Task BeginAddAsync()
    {
      // IsAdding is set before UpdateOptions so the prompt buttons become a disabled Close before
      // the first await.
      IsAdding = true;

      UpdateOptions();

      // Tags every log entry written in this method with ippUrl and makeDefault; the scope ends
      // when the method returns.
      using var logScope = Logger.WithProperty("ippUrl", Printer.IppUrl).WithProperty("makeDefault", MakeDefault).BeginScope();

      try
      {
        await OnInstallStatusChanged.InvokeAsync(new PrinterInstallStatus
        {
          Printer = Printer,
          Installing = true
        });

        // Monitor for install events
        LocalVpsxPrintersMapping.InstallStatusChanged += InstallStatusChanged;
        // Subscribing before AddPrinterAsync lets events raised during the add reach the dialog.
        // The finally block removes both handlers.
        LocalVpsxPrintersMapping.InstallLogEvent += InstallLogEvent;

        Logger.LogInformation("Adding printer");
        var isAdded = await LocalVpsxPrintersMapping.AddPrinterAsync(Printer.IppUrl, MakeDefault, true);

        // A false result marks failure without an exception. StatusMessage then keeps whatever the
        // last status event set.
        IsAddFailed = !isAdded;
        if (!IsAddFailed)
        {
          StatusMessage = L["Printer installed successfully."];
        }

        UpdateOptions();
      }
      catch (Exception e)
      {
        IsAddFailed = true;
        UpdateOptions();

        Logger.LogError(e, "Printer add failed");
        // The exception's message is formatted into the localized failure text.
        StatusMessage = L["Printer add failed ({0})", e.Message];
      }
      finally
      {
        // Runs after both success and failure, so "successful" reflects IsAddFailed as set by
        // either branch.
        Logger.WithProperty("successful", !IsAddFailed).LogInformation("Printer add completed");

        // Setting IsAddComplete on every path is what enables the Close button in the next
        // UpdateOptions call.
        IsAddComplete = true;
        UpdateOptions();

        LocalVpsxPrintersMapping.InstallStatusChanged -= InstallStatusChanged;
        LocalVpsxPrintersMapping.InstallLogEvent -= InstallLogEvent;

        // Ensure final status messages are displayed
        StateHasChanged();

        await OnInstallStatusChanged.InvokeAsync(new PrinterInstallStatus
        {
          Printer = Printer,
          Installing = false,
          AlreadyInstalled = !IsAddFailed
        });
      }
    }

    /// <summary>
    /// InvokeAsync queues the update on the component's context, and its task is not awaited.
    /// IppUrl is compared case-sensitively here, unlike the ignore-case comparison in
    /// InstallLogEvent.
    /// </summary>
    private void InstallStatusChanged(object sender, Models.PrinterManagement.PrinterAddStatusEvent e)
    {
      InvokeAsync(() =>
      {
        if (e.IppUrl != Printer.IppUrl)
        {
          return;
        }

        // Update states
        int curProgress = (int)e.Progress;
        string message = StatusMessage;
        if (e.IsFailed)
        {
          // Failure takes precedence over StatusType: the message comes from ErrorType and the bar
          // switches to error.
          message = GetErrorString(e.ErrorType);

          // Show status as failed
          IsAddFailed = true;
          _progressBar.SetProgressStatus(ProgressBarComponent.ProgressStatusType.Error);
        }
        else if (e.StatusType is not Models.PrinterManagement.PrinterAddStatusType.None && e.StatusType != default)
        {
          message = GetStatusString(e.StatusType);

          // Show status as success
          _progressBar.SetProgressStatus(ProgressBarComponent.ProgressStatusType.Success);
        }

        // Something changed UI-wise
        if (curProgress > _progressBar.ProgressPercentage ||
            message != StatusMessage)
        {
          // Don't allow progress regression, but allow repeats at 0%
          _progressBar.SetProgressPercentage(Math.Max(curProgress, _progressBar.ProgressPercentage));
          // Animation stops once the bar reaches 100 and resumes for any lower value.
          if (_progressBar.ProgressPercentage >= 100)
          {
            _progressBar.SetIsAnimated(false);
          }
          else
          {
            _progressBar.SetIsAnimated(true);
          }

          StatusMessage = message;
          StateHasChanged();
        }
      });
    }

    private void InstallLogEvent(object sender, Areas.User.Services.SystemService.PrinterInstallLogEvent e)
    {
      InvokeAsync(() =>
      {
        // A null event or null Install yields null, Equals returns false, and the event is
        // ignored.
        if (!Printer.IppUrl.Equals(e?.Install?.VpsxIppUrl, StringComparison.OrdinalIgnoreCase))
        {
          return;
        }

        // V1 emits both stdout and stderr to the same log so we can trim duplicates
        if (e.Entry.LineNumber <= LogLineNumber)
        {
          return;
        }

        LogLineNumber = e.Entry.LineNumber;

        Log.AppendLine(e.Entry.Text);
        StateHasChanged();
      });
    }

    /// <summary>
    /// Resets the state of this dialog to the default.
    /// </summary>
    private void ResetState()
    {
      // UpdateOptions is not called here, so callers rebuild the buttons themselves. Resetting
      // LogLineNumber to 0 lets the next printer's positive line numbers through.
      Printer = new();
      MakeDefault = false;
      IsAdding = false;
      StatusMessage = "";
      IsAddComplete = false;
      IsAddFailed = false;
      IsShowingDetails = false;

      Log.Clear();
      LogLineNumber = 0;
    }

    /// <summary>
    /// The getter builds the string on each read. The setter clears the existing builder for null
    /// or empty input, otherwise swaps in a new builder seeded with the value. LogLineNumber is
    /// left unchanged either way.
    /// </summary>
    private string LogText
    {
      get => Log.ToString();
      set
      {
        if (string.IsNullOrEmpty(value))
        {
          Log.Clear();
        }
        else
        {
          Log = new(value);
        }
      }
    }

    private void ShowDetails()
    {
      IsShowingDetails = true;
    }

    private string GetSupportString(bool isSupported)
    {
      return isSupported ? "supported" : "unsupported";
    }

    /// <summary>
    /// Maps a status type to localized text, and any value not listed maps to "Unknown".
    /// InstallStatusChanged calls it only for statuses other than None or the default.
    /// </summary>
    private string GetStatusString(Models.PrinterManagement.PrinterAddStatusType status)
    {
      return status switch
      {
        Models.PrinterManagement.PrinterAddStatusType.AddingPrinter => L["Adding printer..."],
        Models.PrinterManagement.PrinterAddStatusType.DownloadingDriver => L["Downloading print driver..."],
        Models.PrinterManagement.PrinterAddStatusType.DriverDownloaded => L["Driver downloaded."],
        Models.PrinterManagement.PrinterAddStatusType.ExtractingDriverFiles => L["Extracting driver files..."],
        Models.PrinterManagement.PrinterAddStatusType.InstallingDriver => L["Installing print driver..."],
        Models.PrinterManagement.PrinterAddStatusType.CreatingPrinterObject => L["Creating printer object..."],
        Models.PrinterManagement.PrinterAddStatusType.UpdatingPrinterObject => L["Updating printer object..."],
        Models.PrinterManagement.PrinterAddStatusType.ReplacingPrinterObject => L["Replacing printer object..."],
        Models.PrinterManagement.PrinterAddStatusType.ApplyingPrinterOptions => L["Applying printer options..."],
        Models.PrinterManagement.PrinterAddStatusType.ApplyingVpsxPrinterPreferences => L["Applying printer preferences..."],
        Models.PrinterManagement.PrinterAddStatusType.SettingPrinterSecurity => L["Applying printer security settings..."],
        Models.PrinterManagement.PrinterAddStatusType.SettingDefaultPrinter => L["Setting as default printer..."],
        Models.PrinterManagement.PrinterAddStatusType.LoggingPrinterAdd => L["Recording added printer..."],
        Models.PrinterManagement.PrinterAddStatusType.NoDriverDefined => L["There is no print driver defined for this printer that is supported by the current platform."],

        // Success and failure case messages
        Models.PrinterManagement.PrinterAddStatusType.Completed => L["Printer installed successfully."],
        Models.PrinterManagement.PrinterAddStatusType.Failed => L["Printer install failed."],
        Models.PrinterManagement.PrinterAddStatusType.InvalidVpsxOrNoMatchingDriver => L["Error locating a driver for this printer."],
        Models.PrinterManagement.PrinterAddStatusType.InvalidPrinterUrlOrIEZone => L["Invalid printer URL or security zone."],
        Models.PrinterManagement.PrinterAddStatusType.PrinterNotFound => L["No matching printer found."],
        Models.PrinterManagement.PrinterAddStatusType.PrinterNotLicensed => L["Printer not licensed."],
        Models.PrinterManagement.PrinterAddStatusType.DeletingPrinterObject => L["Deleting printer..."],
        Models.PrinterManagement.PrinterAddStatusType.Loading => L["Loading..."],
        _ => L["Unknown"],
      };
    }

    /// <summary>
    /// None maps to an empty string, so a failed event with no error type clears the status text.
    /// Unlisted values map to "Unknown".
    /// </summary>
    private string GetErrorString(Models.PrinterManagement.PrinterAddErrorType error)
    {
      return error switch
      {
        Models.PrinterManagement.PrinterAddErrorType.None => "",

        Models.PrinterManagement.PrinterAddErrorType.NoDriverDefined => L["There is no print driver defined for this printer that is supported by the current platform."],
        Models.PrinterManagement.PrinterAddErrorType.InvalidVpsxOrNoMatchingDriver => L["Error locating a driver for this printer."],
        Models.PrinterManagement.PrinterAddErrorType.InvalidPrinterUrlOrIEZone => L["Invalid printer URL or security zone."],
        Models.PrinterManagement.PrinterAddErrorType.PrinterNotFound => L["No matching printer found."],
        Models.PrinterManagement.PrinterAddErrorType.PrinterNotLicensed => L["Printer not licensed."],

        Models.PrinterManagement.PrinterAddErrorType.ServiceNotAvailable => L["Print service unavailable."],
        Models.PrinterManagement.PrinterAddErrorType.InvalidArguments => L["Invalid printer install arguments."],
        Models.PrinterManagement.PrinterAddErrorType.SystemApiError => L["System API error during printer install."],

        Models.PrinterManagement.PrinterAddErrorType.RequestMonitoringTimedOut => L["Printer install timed out."],
        Models.PrinterManagement.PrinterAddErrorType.RequestFailed => L["Printer install request failed."],

        Models.PrinterManagement.PrinterAddErrorType.CommandNotFound => L["Expected system command not found."],
        Models.PrinterManagement.PrinterAddErrorType.AccessDenied => L["Access denied."],

        _ => L["Unknown"],
      };
    }
  }
}
