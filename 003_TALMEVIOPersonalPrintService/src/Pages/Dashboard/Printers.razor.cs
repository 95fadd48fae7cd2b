/*
 * Blazor dashboard page that lists the managed VPSX printers installed locally and shows details,
 * actions and jobs for whichever one the shared PrinterSelector currently holds. On initialization
 * it subscribes to selector and preferences-dialog events and loads the printer list. Each load
 * pushes the list into the selector and restores the saved expanded state of the details panel.
 * User actions (refresh, set default, remove, open preferences) call the injected services and
 * then reload the list. After every render the guided-tour steps are rebuilt to match what is on
 * screen, and Dispose removes the event handlers added at initialization.
 */
#pragma warning disable CA1806 // Do not ignore method results
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

using TALMEVIO.Cups;
using TALMEVIO.PersonalPrint.Service.Areas.User;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.UI;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.PersonalPrint.Service.Shared;
using TALMEVIO.Win32.Print;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

/// <summary>
/// Display list of local VPSX printers and details of the selected printer.
/// </summary>
[Layout(typeof(DashboardSidebarLayout))]
[Route("/dashboard")]
[Route("/dashboard/printers")]
[Route("/dashboard/printers/{PrinterToSelect}")]
public class Printers: ComponentBase, IDisposable
{
    /// <summary>
    /// Session key under which the details panel's expanded flag is stored as "True" or "False".
    /// Both DetailCollapseChanged and RestorePrinterDetailsExpandedState use it, so the state
    /// survives navigating away and back within the session.
    /// </summary>
    const string PrinterDetailsExpandedSessionDataKey = "Printers.PrinterDetailsExpanded";

    /// <summary>
    /// Gets or sets printer selector instance.
    /// </summary>
    [Inject]
    private PrinterSelector PrinterSelector { get; set; }

    /// <summary>
    /// Gets or sets notifier services instance.
    /// </summary>
    [Inject]
    private NotifierService NotifierService { get; set; }

    /// <summary>
    /// Gets or sets logger instance.
    /// </summary>
    [Inject]
    private ILogger<Printers> Logger { get; set; }

    /// <summary>
    /// Gets or sets localizer instance.
    /// </summary>
    [Inject]
    private IStringLocalizer<Localization> L { get; set; }

    /// <summary>
    /// Gets or sets JS runtime.
    /// </summary>
    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    /// <summary>
    /// Gets or sets printer user service configuration monitor.
    /// </summary>
    [Inject]
    private IOptionsMonitor<UserServiceConfig> UserConfigMonitor { get; set; }

    /// <summary>
    /// Gets or sets printer preferences editor.
    /// </summary>
    [Inject]
    private IPrinterPreferencesEditor PreferencesEditor { get; set; }

    /// <summary>
    /// Gets or sets service IPC.
    /// </summary>
    [Inject]
    private ISystemServiceIpc SystemServiceIpc { get; set; }

    /// <summary>
    /// Gets or sets VPSX printer source services.
    /// </summary>
    [Inject]
    private IPrintServerPrinterSource VpsxService { get; set; }

    /// <summary>
    /// Gets or sets VPSX local printer source services.
    /// </summary>
    [Inject]
    private ILocalVpsxPrinterSource LocalVpsxPrinterSource { get; set; }

    /// <summary>
    /// Gets or sets local printer deleter service.
    /// </summary>
    [Inject]
    private ILocalPrinterDeleter LocalPrinterDeleter { get; set; }

    /// <summary>
    /// Gets or sets default printer manager.
    /// </summary>
    [Inject]
    private IDefaultPrinterManager DefaultPrinterManager { get; set; }

    /// <summary>
    /// Bound to the details checkbox's checked attribute. It starts expanded and is overwritten
    /// from session data whenever the list is reloaded while a printer is selected.
    /// </summary>
    private bool _printerDetailsExpanded = true;

    /// <summary>
    /// Gets or sets optional printer id to select.
    /// </summary>
    [Parameter]
    public string PrinterToSelect { get; set; }

    /// <summary>
    /// True while RefreshLocalPrintersAsync is running, so the reload icon gets the anim-spin class
    /// during any render that happens in that window.
    /// </summary>
    private bool IsLoading { get; set; }
    /// <summary>
    /// Null until the first load finishes, and the list section renders nothing while it is null. A
    /// failed load sets it to an empty array instead.
    /// </summary>
    private LocalVpsxPrinter[] LocalPrinters { get; set; } = null;

    /// <summary>
    /// Renders the list of local printers and the details of the selected printer.
    /// </summary>
    /// <param name="builder">Render tree builder.</param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals per source position, as Blazor's diffing expects.
        // Any inserted element needs its own unique number rather than a renumbering of the
        // existing ones.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "page-content-printers");
        builder.AddAttribute(2, "class", "container-fluid d-flex flex-column h-100 p-0");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-row h-100");

        // Local printers column
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "id", "my-printers-div");
        builder.AddAttribute(7, "class", "d-flex flex-column h-100 surface-1 feature-column feature-column-wide");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-row feature-header");
        builder.OpenElement(10, "h1");
        builder.AddContent(11, L["My Printers"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(12, "\n                ");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "d-flex flex-row ml-auto clickable selectable align-items-center feature-button");
        // Clicking the header button re-runs the same load used at initialization. Because the
        // handler is async, Blazor renders once when it first awaits (showing the spinner) and
        // again when it completes.
        builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RefreshLocalPrintersAsync));
        builder.AddAttribute(16, "title", L["Refresh list of local managed printers."].Value);
        builder.OpenElement(17, "a");
        builder.AddAttribute(18, "class", "oi oi-reload oi-16 mx-1 " + (IsLoading ? "anim-spin" : ""));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(19, "\n            ");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "id", "my-printers-list");
        builder.AddAttribute(22, "class", "d-flex flex-column flex-grow-1 flex-shrink-1 overflow-auto feature-section");
        if (LocalPrinters != null)
        {
            // Each item gets the printer plus a callback into SetDefaultPrinterAsync, so setting
            // the default from a list row also reloads the whole list.
            foreach (LocalVpsxPrinter localPrinter in LocalPrinters)
            {
                builder.OpenComponent<LocalVpsxPrinterItemComponent>(23);
                builder.AddComponentParameter(24, "Printer", localPrinter);
                builder.AddComponentParameter(25, "OnSetDefaultPrinter", EventCallback.Factory.Create<LocalVpsxPrinter>(this, SetDefaultPrinterAsync));
                // Keying by the printer's full name lets Blazor match existing item components to
                // printers across reloads instead of reusing them by position. This relies on full
                // names being unique within the list.
                builder.SetKey(localPrinter.LocalPrinter.FullName);
                builder.CloseComponent();
            }
        }
        builder.CloseElement();
        builder.AddMarkupContent(26, "\n            ");

        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "mt-auto m-3");
        builder.OpenElement(29, "a");
        builder.AddAttribute(30, "id", "find-new-printer");
        builder.AddAttribute(31, "href", "dashboard/findPrinter");
        builder.AddAttribute(32, "class", "btn btn-success btn-block");
        builder.AddAttribute(33, "title", L["Search for a printer by name, feature, location, and more."].Value);
        builder.AddMarkupContent(34, "<i class=\"oi oi-plus pr-3\"></i>");
        builder.AddContent(35, L["Find a New Printer"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The right-hand pane depends solely on whether the selector has a selection.
        // PrinterSelected and PreferencesDialogStatusChanged trigger re-renders so this branch is
        // re-evaluated.
        if (PrinterSelector.HasSelection())
        {
            // Selected printer details
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "d-flex flex-column flex-shrink-1 flex-grow-1 h-100 surface-2 feature-page");
            builder.AddAttribute(38, "onload", EventCallback.Factory.Create<ProgressEventArgs>(this, OnPrinterLoadAsync));

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "id", "printer-details");
            builder.AddAttribute(41, "class", "d-flex flex-column w-100");
            builder.OpenElement(42, "input");
            builder.AddAttribute(43, "id", "collapsible-printer-details");
            builder.AddAttribute(44, "class", "collapsible-toggle");
            builder.AddAttribute(45, "type", "checkbox");
            // Toggling the checkbox only records the new value. The collapsing itself is driven by
            // the collapsible-toggle/collapsible-content CSS classes on these elements.
            builder.AddAttribute(46, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, DetailCollapseChanged));
            builder.AddAttribute(47, "checked", _printerDetailsExpanded);
            builder.CloseElement();
            builder.AddMarkupContent(48, "\n                    ");
            builder.OpenElement(49, "label");
            builder.AddAttribute(50, "for", "collapsible-printer-details");
            builder.AddAttribute(51, "class", "collapsible-toggle-label area-header feature-header m-0 p-3");
            builder.AddContent(52, L["Printer Details"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(53, "\n                    ");

            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "collapsible-content");
            builder.OpenComponent<VpsxPrinterDetailsComponent>(56);
            builder.CloseComponent();
            builder.AddMarkupContent(57, "\n                        ");

            builder.OpenElement(58, "div");
            builder.AddAttribute(59, "class", "d-flex flex-row feature-section");
            // Print preferences are only offered on Windows. GetDriverSteps applies the same
            // platform check so the tour never points at a button that is not rendered.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // While the native preferences dialog is open for the selected printer, the button
                // is disabled and shows a spinner. PreferencesDialogStatusChanged re-renders the
                // page when that state flips.
                bool dialogOpen = PreferencesEditor.IsDialogOpen(PrinterSelector.GetSelectedPrinterFullName());
                builder.OpenElement(60, "div");
                builder.AddAttribute(61, "class", "d-flex flex-fill mr-2");
                builder.OpenElement(62, "button");
                builder.AddAttribute(63, "type", "button");
                builder.AddAttribute(64, "id", "print-preferences-button");
                builder.AddAttribute(65, "class", "btn btn-sm btn-outline-primary btn-block");
                builder.AddAttribute(66, "disabled", dialogOpen);
                builder.AddAttribute(67, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DisplayPreferencesAsync));
                if (dialogOpen)
                {
                    builder.AddMarkupContent(68, "<span class=\"spinner-border spinner-border-sm editing-spinner mr-2\" role=\"status\" aria-hidden=\"true\"></span>");
                }
                builder.OpenElement(69, "text");
                builder.AddContent(70, L["Print Preferences..."].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "d-flex flex-fill mr-2");
            builder.OpenElement(73, "button");
            builder.AddAttribute(74, "type", "button");
            builder.AddAttribute(75, "id", "default-printer-button");
            builder.AddAttribute(76, "class", "btn btn-sm btn-outline-primary btn-block");
            // The lambda reads SelectedPrinter when the click happens, not when the tree is built.
            // It therefore acts on whatever printer is selected at click time.
            builder.AddAttribute(77, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetDefaultPrinterAsync(PrinterSelector.SelectedPrinter)));
            builder.AddContent(78, L["Set as Default Printer"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(79, "\n                            ");

            builder.OpenElement(80, "div");
            builder.AddAttribute(81, "class", "d-flex flex-fill");
            builder.OpenElement(82, "button");
            builder.AddAttribute(83, "type", "button");
            builder.AddAttribute(84, "id", "remove-printer-button");
            builder.AddAttribute(85, "class", "btn btn-sm btn-outline-primary btn-block");
            builder.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DeletePrinterAsync(PrinterSelector.SelectedPrinter)));
            builder.AddContent(87, L["Remove Printer"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(88, "\n                ");
            builder.OpenComponent<VpsxPrinterJobsComponent>(89);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            // No selection placeholder
            builder.OpenElement(90, "div");
            builder.AddAttribute(91, "class", "d-flex flex-column align-items-center justify-content-center w-100 surface-2 feature-page");
            builder.OpenElement(92, "p");
            builder.AddAttribute(93, "class", "w-50");
            builder.OpenElement(94, "a");
            builder.AddAttribute(95, "href", "dashboard/findPrinter");
            builder.AddAttribute(96, "class", "btn btn-success btn-block");
            builder.AddAttribute(97, "id", "find-new-printer-placeholder");
            builder.AddAttribute(98, "title", L["Search for a printer by name, feature, location, and more."].Value);
            builder.AddContent(99, L["Select a printer on the left to view details or click here to find a new printer."].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        // The footer is emitted as raw markup after both columns close, so it is not part of the
        // diffed element tree.
        builder.AddMarkupContent(100, "\n\n<footer id=\"page-footer-printers\" class=\"footer container-fluid\"></footer>");
    }

    /// <summary>
    /// Print page initializer.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Subscriptions are made before the first load. They must be mirrored in Dispose,
        // otherwise the long-lived services would keep this component alive and keep calling
        // StateHasChanged on it.
        PreferencesEditor.OnDialogStatusChanged += PreferencesDialogStatusChanged;
        PrinterSelector.OnPrinterSelected += PrinterSelected;

        await RefreshLocalPrintersAsync();
    }

    /// <summary>
    /// Defines driverjs step definitions.
    /// </summary>
    /// <returns>Step definitions.</returns>
    private List<DriverStep> GetDriverSteps()
    {
        // Each step's element is a CSS selector for an id in the page. Renaming an id in
        // BuildRenderTree requires the matching selector here to change too.
        DriverStep localPrintersStep = new()
        {
            element = "#my-printers-list",
            popover = new DriverPopover
            {
                title = L["My Printers"],
                description = L["Your currently-installed managed printers are listed here. Select a printer to view its details."],
                position = "right"
            },
        };

        DriverStep newPrinterStep = new()
        {
            element = "#find-new-printer",
            popover = new DriverPopover
            {
                title = L["Adding a new printer"],
                description = L["Click here to install a new printer."],
            },
        };

        // With a selection, the tour covers the list, the find button, details, optionally
        // preferences, then set-default, remove and jobs in that order. Without one, it ends at
        // the placeholder button instead, which only exists in that branch.
        if (PrinterSelector.HasSelection())
        {
            DriverStep printerDetailsStep = new()
            {
                element = "#printer-details-component",
                popover = new DriverPopover
                {
                    title = L["Printer Details"],
                    description = L["This section displays basic details about the selected printer."],
                },
            };

            DriverStep setAsDefaultStep = new()
            {
                element = "#default-printer-button",
                popover = new DriverPopover
                {
                    title = L["Set as Default Printer"],
                    description = L["Press this button to change the default printer to the selected printer."],
                },
            };

            DriverStep removeStep = new()
            {
                element = "#remove-printer-button",
                popover = new DriverPopover
                {
                    title = L["Remove Printer"],
                    description = L["Press this button to remove this printer from your system."],
                    position = "left"
                },
            };

            DriverStep printJobsStep = new()
            {
                element = "#job-list-display",
                popover = new DriverPopover
                {
                    title = L["Print Jobs"],
                    description = L["This section displays any print jobs in the selected printer's queue."],
                },
            };

            List<DriverStep> driverSteps = new(){
                localPrintersStep,
                newPrinterStep,
                printerDetailsStep
            };
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                DriverStep prefsStep = new()
                {
                    element = "#print-preferences-button",
                    popover = new DriverPopover
                    {
                        title = L["Print Preferences..."],
                        description = L["Press this button to open the native Print Preferences dialog."],
                    },
                };

                driverSteps.Add(prefsStep);
            }
            driverSteps.AddRange(new DriverStep[] {
                setAsDefaultStep,
                removeStep,
                printJobsStep
            });

            return driverSteps;
        }
        else
        {
            DriverStep searchForPrinterStep = new()
            {
                element = "#find-new-printer-placeholder",
                popover = new DriverPopover
                {
                    title = L["Printer details"],
                    description = L["You can also install a printer by clicking this button. If you have a printer selected, its details will be shown here instead."],
                },
            };

            // Without a selection the result always has exactly three steps, one of which is the
            // placeholder link that exists only in the no-selection branch of BuildRenderTree.
            return new List<DriverStep>(){
                localPrintersStep,
                newPrinterStep,
                searchForPrinterStep
            };
        }
    }

    /// <summary>
    /// Runs after every render, not only the first, so the tour's steps track selection changes and
    /// platform-specific buttons.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await DriverHelper.UpdateDriverStepsAsync(JSRuntime, GetDriverSteps());
    }

    /// <summary>
    /// Bound to the details pane's onload event and refreshes the tour steps the same way
    /// OnAfterRenderAsync does.
    /// </summary>
    private async void OnPrinterLoadAsync()
    {
        await DriverHelper.UpdateDriverStepsAsync(JSRuntime, GetDriverSteps());
    }

    /// <summary>
    /// Only acts when a printer is selected, so the flag keeps its current value while the
    /// placeholder is shown.
    /// </summary>
    private void RestorePrinterDetailsExpandedState()
    {
        if (!PrinterSelector.HasSelection())
        {
            return;
        }

        // The value is read without removing it from session data, so later reloads can restore it
        // again.
        string value = SessionData.Load(PrinterDetailsExpandedSessionDataKey, SessionDataLoadOptions.DoNotRemoveValue);
        if (!string.IsNullOrEmpty(value))
        {
            // bool.TryParse matches "True"/"False" case-insensitively. A non-empty value that does
            // not parse leaves the flag false, because TryParse assigns false on failure.
            bool.TryParse(value, out _printerDetailsExpanded);
        }
        else
        {
            // First time viewing this page as the selected printer, expand printer details
            _printerDetailsExpanded = true;
        }
    }

    /// <summary>
    /// Load/refresh our list of local managed printers.
    /// </summary>
    private async Task RefreshLocalPrintersAsync()
    {
        // The flag is cleared in the finally block so the spinner stops whether the load succeeds
        // or fails.
        IsLoading = true;

        try
        {
            // The result is materialized into an array so the same snapshot is handed to the
            // selector and enumerated by the renderer.
            LocalPrinters = (await LocalVpsxPrinterSource.GetLocalVpsxPrintersAsync()).ToArray();
            // The selector receives every new list, which lets it reconcile its current selection
            // against printers that appeared or disappeared. RestorePrinterDetailsExpandedState
            // must run afterwards because it checks that selection.
            PrinterSelector.PrintersChanged(LocalPrinters);
            RestorePrinterDetailsExpandedState();
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Could not retrieve local managed VPSX printers.");
            // Replacing the list with an empty array clears the column instead of keeping stale
            // entries, and keeps the render loop from seeing null.
            LocalPrinters = Array.Empty<LocalVpsxPrinter>();
            await JSRuntime.DisplayErrorAsync("Personal Print Manager Error", L["Could not retrieve local managed VPSX printers."], ex);
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Sets a local printer as the default printer.
    /// </summary>
    /// <param name="printer">Local printer to make default.</param>
    /// <returns></returns>
    private async Task SetDefaultPrinterAsync(LocalVpsxPrinter printer)
    {
        // The default is set by the printer's full name, and the list is then reloaded so items
        // can reflect the new default.
        await DefaultPrinterManager.SetDefaultPrinterAsync(printer.LocalPrinter.FullName);
        await RefreshLocalPrintersAsync();
    }

    /// <summary>
    /// Removes a printer from the system.
    /// </summary>
    /// <param name="printer">Printer to remove.</param>
    private async Task DeletePrinterAsync(LocalVpsxPrinter printer)
    {
        // Both flags start false. Removal counts as successful if either the managed uninstall or
        // the local delete reports success.
        bool managedUninstallOk = false;
        bool localDeleteOk = false;

        try
        {
            // The first attempt runs without administrator rights. Only if it reports failure, by
            // error code or exception, is it repeated with asAdmin true.
            managedUninstallOk = await TryManagedPrinterUninstallAsync(printer);
            if (!managedUninstallOk)
            {
                // Do we need elevated privileges?
                managedUninstallOk = await TryManagedPrinterUninstallAsync(printer, asAdmin: true);
            }

            // Individual printer removal may fail if this is a driver package shared by other printers.
            // Ignore any errors here, since the actual deletion of printer driver package happens in TryManagedPrinterUninstallAsync().
            try
            {
                // Local deletion runs even when the managed uninstall succeeded. Any exception it
                // throws is swallowed and leaves localDeleteOk false.
                localDeleteOk = await LocalPrinterDeleter.DeletePrinterAsync(printer);
            }
            catch { }

            // Example: the managed uninstall fails twice but the local delete returns true, so the
            // page still waits and reloads. Only when all three attempts fail is the generic error
            // shown.
            if (localDeleteOk || managedUninstallOk)
            {
                // Give the IPP worker some time before refreshing local list.
                await Task.Delay(1000);
                await RefreshLocalPrintersAsync();
            }
            else
            {
                await DisplayDeleteGenericErrorAsync();
            }
        }
        catch (Win32PrintException w32PrintEx) when (w32PrintEx.NativeErrorCode == 5)
        {
            await DisplayDeleteAccessDeniedAsync(w32PrintEx);
        }
        catch (LpadminException lpEx1) when (lpEx1.Message.Contains("Forbidden"))
        {
            await DisplayDeleteAccessDeniedAsync(lpEx1);
        }
        catch (LpadminException lpEx2)
        {
            await DisplayDeleteGenericErrorAsync(lpEx2);
        }
        catch (Exception genericEx)
        {
            await DisplayDeleteGenericErrorAsync(genericEx);
        }
    }

    /// <summary>
    /// The exception is optional. When no exception is passed, the permission message is shown with
    /// a null exception argument.
    /// </summary>
    private async Task DisplayDeleteAccessDeniedAsync(Exception ex = null)
    {
        await JSRuntime.DisplayErrorAsync(L["Remove Printer"], L["You do not have permission to remove this printer.  Please contact your system administrator."], ex);
    }

    private async Task DisplayDeleteGenericErrorAsync(Exception ex = null)
    {
        await JSRuntime.DisplayErrorAsync(L["Remove Printer"], L["Failed to remove printer."], ex);
    }

    /// <summary>
    /// Sends an uninstall request through the system-service IPC, identified by the printer's VPSX
    /// IPP URL and the current user name, with the admin flag passed through. Success means the
    /// response error is None. Error dialogs appear only when displayExWindow is true, and every
    /// caller here uses the default false, so failures are silent.
    /// </summary>
    private async Task<bool> TryManagedPrinterUninstallAsync(LocalVpsxPrinter printer, bool asAdmin = false, bool displayExWindow = false)
    {
        try
        {
            ManagedPrinterInstall response = await SystemServiceIpc.UninstallPrinterAsync(new ManagedPrinterInstall
            {
                VpsxIppUrl = printer.VpsxPrinter.IppUrl,
                Requestor = Environment.UserName,
                IsAdministrator = asAdmin
            });

            if (response.Error != PrinterAddErrorType.None && displayExWindow)
            {
                await DisplayDeleteGenericErrorAsync(new Exception(response.Error.ToString()));
            }

            return (response.Error == PrinterAddErrorType.None);
        }
        catch (Exception ex)
        {
            if (displayExWindow)
            {
                await DisplayDeleteGenericErrorAsync(ex);
            }

            // Any exception from the IPC call, including one from reading the response, is
            // reported as a plain false result so the caller can retry or fall back.
            return false;
        }
    }

    /// <summary>
    /// Displays printer preferences dialog.
    /// </summary>
    private async Task DisplayPreferencesAsync()
    {
        try
        {
            // Nothing happens when no printer is selected. Any failure while opening the native
            // dialog is shown as an error instead of being thrown to Blazor.
            if (PrinterSelector.HasSelection())
            {
                await PreferencesEditor.DisplayPrinterPreferencesDialogAsync(PrinterSelector.GetSelectedPrinterFullName());
            }
        }
        catch (Exception ex)
        {
            await JSRuntime.DisplayErrorAsync(L["Printer Preferences"], L["Could not display printer preferences dialog."], ex);
        }
    }

    private void DetailCollapseChanged(ChangeEventArgs e)
    {
        // The checkbox's change value is a boolean that is stringified and parsed back. The saved
        // value is the bool's own ToString output, which RestorePrinterDetailsExpandedState reads
        // later.
        bool.TryParse(e.Value.ToString(), out _printerDetailsExpanded);
        SessionData.Save(PrinterDetailsExpandedSessionDataKey, _printerDetailsExpanded.ToString());
    }

    /// <summary>
    /// Dialog status events can come from outside the renderer's context. InvokeAsync marshals the
    /// re-render onto it, and only events for the selected printer trigger one, since only that
    /// printer's button state is shown.
    /// </summary>
    private void PreferencesDialogStatusChanged(object sender, PreferencesDialogEventArgs e)
    {
        if (e != null)
        {
            if (PrinterSelector.IsSelected(e.PrinterName))
            {
                InvokeAsync(() => StateHasChanged());
            }
        }
    }

    /// <summary>
    /// Every selection change re-renders, switching between the details pane and the placeholder
    /// and refreshing the tour through OnAfterRenderAsync.
    /// </summary>
    private void PrinterSelected(object sender, PrinterSelectedEventArgs e)
    {
        InvokeAsync(() => StateHasChanged());
    }

    /// <summary>
    /// Prepares instance for garbage collection.
    /// </summary>
    public void Dispose()
    {
        // Removes exactly the two handlers added in OnInitializedAsync, so the services stop
        // holding a reference to this disposed component.
        PreferencesEditor.OnDialogStatusChanged -= PreferencesDialogStatusChanged;
        PrinterSelector.OnPrinterSelected -= PrinterSelected;
    }
}
