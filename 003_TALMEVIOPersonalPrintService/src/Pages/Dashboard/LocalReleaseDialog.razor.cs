/*
 * Lets the user pick a local printer for a held job and release the job to it over the system
 * service IPC, by wrapping a ConfirmationModalDialog in a hand-built render tree. The _status
 * value drives both the body and the buttons. In UserIntervention the dialog shows the printer
 * list with Print and Cancel. In Printing it shows an animated bar with Cancel disabled. In
 * Printed or Error it shows a finished bar, an error alert when a message exists, and a single
 * Close button. The options list stays empty until UpdateOptions runs, which ResetStateAsync does
 * once the printer list has been rendered and captured.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.DSR;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public class LocalReleaseDialog : ComponentBase {
    private ConfirmationModalDialog? _dialog;
    /// <summary>
    /// Set only by the reference capture while the UserIntervention body is rendered; UpdateOptions
    /// and PrintJobAsync read the selected printer from it, so both need that render to have
    /// happened.
    /// </summary>
    private DsrManagedPrinterList _dsrManagedPrinterList;
    private ProgressBarComponent _progressBar;
    /// <summary>
    /// Passed to the dialog as Options and rebuilt in place by UpdateOptions, which clears and
    /// refills this same list instance.
    /// </summary>
    private List<ConfirmationDialogOption> _dialogOptions = [];

    [Parameter]
    public ManagedJob Job { get; set; }

    [Parameter]
    public EventCallback<ConfirmationDialogEventArgs> OnOptionChosenAsync { get; set; }

    [Inject]
    private IStringLocalizer<Localization> L { get; set; }

    [Inject]
    private ISystemServiceIpc SystemServiceIpc { get; set; }

    public string DialogId { get; } = "local-release-dialog";

    /// <summary>
    /// Starting in UserIntervention makes the first render show the printer list.
    /// </summary>
    private PrintJobStatus _status { get; set; } = PrintJobStatus.UserIntervention;
    /// <summary>
    /// Set only after a failed release; it is shown only outside UserIntervention, and
    /// ResetStateAsync clears it.
    /// </summary>
    private string _statusMessage {get; set;}

    /// <summary>
    /// Sequence numbers are fixed literals tied to source position, as Blazor diffing expects, so
    /// keep them unique and stable when editing.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenComponent<ConfirmationModalDialog>(0);
        builder.AddComponentParameter(1, "DialogId", DialogId);
        builder.AddComponentParameter(2, "DialogSize", DialogSize.Medium);
        builder.AddComponentParameter(3, "Static", true);
        builder.AddComponentParameter(4, "Options", _dialogOptions);
        builder.AddComponentParameter(5, "OnOptionChosenAsync",
            EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnOptionChosenInternalAsync));
        builder.AddAttribute(6, "HeaderContent", (RenderFragment)(header => {
            header.OpenElement(7, "h1");
            header.AddAttribute(8, "class", "modal-title");
            header.AddContent(9, L["Local Release"].Value);
            header.AddContent(10, " ");
            // With no job set, the header reads just the localized title followed by a space.
            header.AddContent(11, Job != null ? "- " + Job.Document : string.Empty);
            header.CloseElement();
        }));
        builder.AddAttribute(12, "BodyContent", (RenderFragment)(body => {
            body.OpenElement(13, "div");
            body.AddAttribute(14, "class", "d-flex flex-column h-100 overflow-auto");
            if (_status == PrintJobStatus.UserIntervention) {
                body.OpenElement(15, "span");
                body.AddAttribute(16, "class", "mb-3");
                body.AddContent(17, L["Select a local printer"].Value);
                body.CloseElement();
                body.AddMarkupContent(18, "\n                ");
                body.OpenComponent<DsrManagedPrinterList>(19);
                body.AddComponentParameter(20, "OnPrinterSelected",
                    EventCallback.Factory.Create<ManagedPrinter>(this, PrinterSelected));
                // Fills _dsrManagedPrinterList, which the reset and print paths depend on.
                body.AddComponentReferenceCapture(21, value => _dsrManagedPrinterList = (DsrManagedPrinterList)value);
                body.CloseComponent();
            } else {
                body.OpenElement(22, "div");
                body.AddAttribute(23, "class", "d-flex m-2 justify-content-center");
                body.OpenElement(24, "span");
                body.AddAttribute(25, "class", "font-weight-bold");
                body.AddContent(26, L[StatusToString(_status)].Value);
                body.CloseElement();
                body.CloseElement();
                body.AddMarkupContent(27, "\n                ");
                body.OpenElement(28, "div");
                body.AddAttribute(29, "class", "d-flex mb-4 w-100");
                body.OpenComponent<ProgressBarComponent>(30);
                // Animated only while work is ongoing: Printing animates, while Printed and Error
                // show a still bar.
                body.AddComponentParameter(31, "Animated", _status != PrintJobStatus.Error && _status != PrintJobStatus.Printed);
                // The bar is always full; its colour, from JobStatusToProgressStatus, carries the
                // state.
                body.AddComponentParameter(32, "ProgressPercentage", 100);
                body.AddComponentParameter(33, "ProgressStatus", JobStatusToProgressStatus(_status));
                body.AddComponentReferenceCapture(34, value => _progressBar = (ProgressBarComponent)value);
                body.CloseComponent();
                body.CloseElement();
                // The alert appears only when PrintJobAsync stored a non-empty failure text.
                if (!string.IsNullOrEmpty(_statusMessage)) {
                    body.OpenElement(35, "div");
                    body.AddAttribute(36, "class", "area-footer mb-0 w-100");
                    body.OpenElement(37, "div");
                    body.AddAttribute(38, "class", "alert alert-danger d-flex flex-column align-items-center");
                    body.AddAttribute(39, "role", "alert");
                    body.OpenElement(40, "div");
                    body.OpenElement(41, "span");
                    body.AddContent(42, L["Failed to print job"].Value);
                    body.AddContent(43, ":");
                    body.CloseElement();
                    body.CloseElement();
                    body.AddMarkupContent(44, "\n                            ");
                    body.OpenElement(45, "div");
                    body.OpenElement(46, "span");
                    body.AddContent(47, _statusMessage);
                    body.CloseElement();
                    body.CloseElement();
                    body.CloseElement();
                    body.CloseElement();
                }
            }
            body.CloseElement();
        }));
        // Keeps a reference to the inner dialog component.
        builder.AddComponentReferenceCapture(48, value => _dialog = (ConfirmationModalDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Returns the dialog to printer selection for a new job. It renders the body in
    /// UserIntervention first, so _dsrManagedPrinterList is captured before it is used.
    /// </summary>
    public async Task ResetStateAsync() {
        _status = PrintJobStatus.UserIntervention;
        _statusMessage = string.Empty;
        StateHasChanged();
        // After the yield, the list is refreshed and the Print button's Disabled flag is computed
        // from the list's current selection.
        await Task.Yield();
        await _dsrManagedPrinterList.RefreshPrintersAsync();
        UpdateOptions();
        StateHasChanged();
    }

    /// <summary>
    /// Assigns the job without triggering a render; the header picks up the new document name on
    /// the next render.
    /// </summary>
    public void SetJob(ManagedJob job) {
        Job = job;
    }

    private async Task OnOptionChosenInternalAsync(ConfirmationDialogEventArgs e) {
        // Yes starts the release and keeps the dialog open; any other choice, such as Cancel or
        // Close, goes to the parent's callback.
        if (e.Option == ConfirmationButtonType.Yes) {
            await PrintJobAsync();
        } else {
            await OnOptionChosenAsync.InvokeAsync(e);
        }
    }

    /// <summary>
    /// The printer argument is ignored; UpdateOptions reads the selection back from the list, which
    /// enables Print once a printer is chosen.
    /// </summary>
    private void PrinterSelected(ManagedPrinter printer) {
        UpdateOptions();
    }

    private async Task PrintJobAsync() {
        // Status and buttons switch before the IPC await, so Print is gone and Cancel is disabled
        // while the submission runs.
        SetStatus(PrintJobStatus.Printing);
        UpdateOptions();

        try {
            SubmitDirectSecureReleaseResult result =
                await SystemServiceIpc.SubmitLocalReleaseJob(Job.Id.PrinterId.Bucket, Job.Id.PrinterId.PrinterName, Job.Id.JobId, _dsrManagedPrinterList.GetSelectedPrinter());
            // A non-null Error marks failure, and ErrorMessage becomes the text shown in the
            // alert.
            if (result.Error != null) {
                SetStatus(PrintJobStatus.Error);
                _statusMessage = result.ErrorMessage;
            } else {
                SetStatus(PrintJobStatus.Printed);
            }
        } catch (Exception exc) {
            SetStatus(PrintJobStatus.Error);
            _statusMessage = exc.Message;
        }

        // After either outcome the buttons collapse to the single Close option.
        UpdateOptions();
    }

    /// <summary>
    /// For example, UserIntervention with no printer chosen gives [Print disabled, Cancel];
    /// Printing gives [Cancel disabled]; Printed or Error gives [Close].
    /// </summary>
    private void UpdateOptions() {
        _dialogOptions.Clear();
        if (_status == PrintJobStatus.UserIntervention) {
            _dialogOptions.Add(new ConfirmationDialogOption {
                ButtonType = ConfirmationButtonType.Yes,
                ButtonLabel = "Print",
                Disabled = _dsrManagedPrinterList.GetSelectedPrinter() == null
            });
        }
        if (_status == PrintJobStatus.UserIntervention || _status == PrintJobStatus.Printing) {
            _dialogOptions.Add(new ConfirmationDialogOption {
                ButtonType = ConfirmationButtonType.Cancel,
                Disabled = _status == PrintJobStatus.Printing,
            });
        } else {
            _dialogOptions.Add(new ConfirmationDialogOption {
                ButtonType = ConfirmationButtonType.Ok,
                ButtonLabel = "Close"
            });
        }
    }

    /// <summary>
    /// Re-renders immediately so the body switches between the printer list and the progress view.
    /// </summary>
    private void SetStatus(PrintJobStatus status) {
        _status = status;
        StateHasChanged();
    }

    /// <summary>
    /// The returned strings are localization keys; UserIntervention and any other status map to
    /// "Unknown error", although the body only calls this outside UserIntervention.
    /// </summary>
    private string StatusToString(PrintJobStatus s) {
        return s switch {
            PrintJobStatus.Printing => "Printing",
            PrintJobStatus.Printed => "Printed",
            PrintJobStatus.Error => "Print Error",
            _ => "Unknown error"
        };
    }

    /// <summary>
    /// Maps each state to the bar colour, falling back to Info for any status not listed.
    /// </summary>
    private ProgressBarComponent.ProgressStatusType JobStatusToProgressStatus(PrintJobStatus s) {
        return s switch {
            PrintJobStatus.Printing => ProgressBarComponent.ProgressStatusType.Primary,
            PrintJobStatus.Printed => ProgressBarComponent.ProgressStatusType.Success,
            PrintJobStatus.Error => ProgressBarComponent.ProgressStatusType.Error,
            _ => ProgressBarComponent.ProgressStatusType.Info
        };
    }

}
