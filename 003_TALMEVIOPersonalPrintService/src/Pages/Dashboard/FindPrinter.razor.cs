/*
 * Renders the dashboard page for finding and installing printers, or a configuration error when
 * neither the ServerXUrl nor the GatewayUrl setting has a value. One VpsxPrinterPagingMask
 * instance is handed to the feature selector, location navigator, search form, floor plan and
 * printer table, and each of them edits it. Whenever a child reports a change, the page asks the
 * table and, if present, the floor plan to refresh from that shared mask. Paging buttons, location
 * clicks and install progress are routed through captured child references, so those children must
 * have rendered first. After each render the page rebuilds the steps of a guided tour over its
 * visible elements.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

#nullable disable

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

/// <summary>
/// Each child component is wired back to a private handler here, so the page itself holds no
/// printer data and only coordinates the children.
/// </summary>
[Layout(typeof(DashboardSidebarLayout))]
[Route("/dashboard/findPrinter")]
public class FindPrinter : ComponentBase
{
    [Inject]
    private IConfiguration Configuration { get; set; }

    [Inject]
    private IStringLocalizer<Localization> L { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private IPrintServerLocationSource LocationSource { get; set; }

    [Inject]
    private ILocalVpsxPrinterSource LocalVpsxPrinterSource { get; set; }

    [Inject]
    private IPrintServerPrinterSource VpsxPrinterSource { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private ILogger<FindPrinter> Logger { get; set; }

    /// <summary>
    /// These references are filled by AddComponentReferenceCapture during rendering and stay null
    /// until the matching component has rendered; _floorPlan is assigned only when AtEndpoint is
    /// true.
    /// </summary>
    private LocationNavigator _locationNavigator;
    private FloorPlan _floorPlan;
    private FindPrinterTable _printerTable;
    private AddPrinterDialog _addPrinterDialog;
    /// <summary>
    /// OnInitialized restores the search text under this key, and the same key is passed to the
    /// search bar as its SearchTextSaveKey.
    /// </summary>
    public const string FindPrinterSearchTextSaveKey = $"{nameof(FindPrinter)}.SearchText";
    /// <summary>
    /// This single instance is the binding model for the EditForm and the parameter for every
    /// child, so an edit made by any child is visible to all of them without copying.
    /// </summary>
    private VpsxPrinterPagingMask Mask { get; } = new();
    /// <summary>
    /// OnInitialized sets this to false, so the early return in BuildRenderTree applies only while
    /// that has not happened.
    /// </summary>
    private bool IsLoading { get; set; } = true;
    private string PaginationStatus { get; set; } = string.Empty;

    /// <summary>
    /// This is set once in OnInitialized and decides whether BuildRenderTree emits the finder
    /// layout or the SoftwareConfigError component.
    /// </summary>
    private bool IsConfigured { get; set; }

    /// <summary>
    /// The numbers passed to each builder call are fixed sequence numbers that Blazor uses to diff
    /// renders. They must stay constant for each call site, and new calls need numbers of their
    /// own.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsConfigured)
        {
            // When the page is configured but still loading, nothing at all is emitted, not even
            // the outer container.
            if (IsLoading)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "page-content-find-printer");
            builder.AddAttribute(2, "class", "container-fluid p-0 h-100 d-flex flex-column find-printer");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex flex-row h-100");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex flex-column h-100 overflow-auto surface-1 feature-column");

            builder.OpenComponent<PrinterFeatureSelector>(7);
            builder.AddComponentParameter(8, "Mask", Mask);
            builder.AddComponentParameter(9, "OnMaskChanged",
                EventCallback.Factory.Create<VpsxPrinterPagingMask>(this, MaskChangedAsync));
            builder.CloseComponent();
            builder.AddMarkupContent(10, "\n                    ");

            builder.OpenComponent<LocationNavigator>(11);
            builder.AddComponentParameter(12, "Mask", Mask);
            builder.AddComponentParameter(13, "OnMaskChanged",
                EventCallback.Factory.Create<VpsxPrinterPagingMask>(this, MaskChangedAsync));
            builder.AddComponentParameter(14, "OnLocationChanged",
                EventCallback.Factory.Create<bool>(this, LocationChangedAsync));
            builder.AddComponentReferenceCapture(15, value => _locationNavigator = (LocationNavigator)value);
            builder.CloseComponent();
            builder.AddMarkupContent(16, "\n                    ");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "id", "my-printers-btn");
            builder.AddAttribute(19, "class", "mt-auto m-3");
            builder.OpenElement(20, "a");
            builder.AddAttribute(21, "href", "dashboard/printers");
            builder.AddAttribute(22, "class", "btn btn-primary btn-block");
            builder.AddMarkupContent(23, "<i class=\"bi bi-printer pr-2\"></i>");
            builder.AddContent(24, (string)L["My Printers"]);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.AddMarkupContent(25, "\n                ");

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "d-flex flex-column flex-grow-1 flex-shrink-1 h-100 surface-2 feature-page");

            // Editing Mask.SearchText inside this form is what raises the field-changed
            // notification that drives the search.
            builder.OpenComponent<EditForm>(28);
            builder.AddComponentParameter(29, "Model", Mask);
            builder.AddComponentParameter(30, "id", "find-printer-search");
            builder.AddAttribute(31, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<DataAnnotationsValidator>(32);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(33, "\n                        ");

                // FormValidator reports field changes together with the form's
                // ValidationMessageStore, and HandleFieldChangedAsync uses that store to attach
                // search errors to the SearchText field.
                formBuilder.OpenComponent<FormValidator>(34);
                formBuilder.AddComponentParameter(35, "OnFieldChanged",
                    EventCallback.Factory.Create<(object, FieldChangedEventArgs, ValidationMessageStore)>(this,
                        (Action<(object, FieldChangedEventArgs, ValidationMessageStore)>)(e =>
                            HandleFieldChangedAsync(e.Item1, e.Item2, e.Item3))));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(36, "\n                        ");

                formBuilder.OpenElement(37, "div");
                formBuilder.AddAttribute(38, "class", "position-relative pl-3 pr-2 py-2 feature-header");

                formBuilder.OpenComponent<SearchBarComponent>(39);
                formBuilder.AddComponentParameter(40, "LocalizedPlaceholder",
                    (string)L["Search on printer name, description, department, or location"]);
                formBuilder.AddComponentParameter(41, "IsLoading", IsLoading);
                formBuilder.AddComponentParameter(42, "UseInputWithTimer", true);
                // With UseInputWithTimer, the search bar is given a 400 ms interval, so typing is
                // batched before the value is pushed through ValueChanged.
                formBuilder.AddComponentParameter(43, "TimerInterval", TimeSpan.FromMilliseconds(400));
                formBuilder.AddComponentParameter(44, "SearchTextSaveKey", FindPrinterSearchTextSaveKey);
                formBuilder.AddComponentParameter(45, "Value", Mask.SearchText);
                formBuilder.AddComponentParameter(46, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, (Action<string>)(value => Mask.SearchText = value)));
                // The expression identifies Mask.SearchText as the bound field. Its name is what
                // HandleFieldChangedAsync compares against, and ValidationTooltip uses it to show
                // that field's messages.
                formBuilder.AddComponentParameter(47, "ValueExpression",
                    (Expression<Func<string>>)(() => Mask.SearchText));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(48, "\n                            ");

                formBuilder.OpenComponent<ValidationTooltip<string>>(49);
                formBuilder.AddComponentParameter(50, "For", (Expression<Func<string>>)(() => Mask.SearchText));
                formBuilder.CloseComponent();

                formBuilder.CloseElement();
            }));
            builder.CloseComponent();

            // The floor plan is part of the tree only when the location navigator has reported
            // reaching an endpoint, so at other levels _floorPlan-dependent calls take their null
            // branch.
            if (AtEndpoint)
            {
                builder.OpenComponent<FloorPlan>(51);
                builder.AddComponentParameter(52, "Mask", Mask);
                builder.AddComponentParameter(53, "OnFloorPlanLoaded",
                    EventCallback.Factory.Create<bool>(this, OnFloorPlanLoadedAsync));
                builder.AddComponentParameter(54, "OnPrinterAdd",
                    EventCallback.Factory.Create<VpsxPrinter>(this, OnAddPrinterAsync));
                builder.AddComponentReferenceCapture(55, value => _floorPlan = (FloorPlan)value);
                builder.CloseComponent();
            }

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "id", "find-printer-table");
            builder.AddAttribute(58, "class", "d-flex flex-shrink-1 flex-grow-1 mb-0 overflow-auto feature-section");
            builder.OpenComponent<FindPrinterTable>(59);
            builder.AddComponentParameter(60, "Mask", Mask);
            builder.AddComponentParameter(61, "OnLocationClicked",
                EventCallback.Factory.Create<string>(this, PrinterLocationClickedAsync));
            builder.AddComponentParameter(62, "OnPrinterAdd",
                EventCallback.Factory.Create<VpsxPrinter>(this, OnAddPrinterAsync));
            // The string carried by OnStatusChanged is discarded, because
            // PrinterTableStatusChanged reads its values directly from the table instead.
            builder.AddComponentParameter(63, "OnStatusChanged",
                EventCallback.Factory.Create<string>(this, new Action(PrinterTableStatusChanged)));
            builder.AddComponentReferenceCapture(64, value => _printerTable = (FindPrinterTable)value);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(65, "\n                    ");

            // The pagination bar shows PaginationStatus as copied from the table, and its four
            // buttons forward to the table's own paging methods.
            builder.OpenComponent<PaginationComponent>(66);
            builder.AddComponentParameter(67, "LocalizedPaginationStatus", PaginationStatus);
            builder.AddComponentParameter(68, "LastPageAsync", EventCallback.Factory.Create(this, LastPageAsync));
            builder.AddComponentParameter(69, "NextPageAsync", EventCallback.Factory.Create(this, NextPageAsync));
            builder.AddComponentParameter(70, "PrevPageAsync", EventCallback.Factory.Create(this, PrevPageAsync));
            builder.AddComponentParameter(71, "FirstPageAsync", EventCallback.Factory.Create(this, FirstPageAsync));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(72, "\n\n            ");

            // The add-printer dialog is rendered once, hidden, and is reused for every printer by
            // calling SetPrinter before it is displayed.
            builder.OpenComponent<AddPrinterDialog>(73);
            builder.AddComponentParameter(74, "OnOptionChosenAsync",
                EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnAddPrinterDialogOptionChosenAsync));
            builder.AddComponentParameter(75, "OnInstallStatusChanged",
                EventCallback.Factory.Create<PrinterInstallStatus>(this, new Action<PrinterInstallStatus>(InstallStatusChanged)));
            builder.AddComponentParameter(76, "AllowShowDetails", true);
            builder.AddComponentReferenceCapture(77, value => _addPrinterDialog = (AddPrinterDialog)value);
            builder.CloseComponent();

            builder.CloseElement();
        }
        else
        {
            // In the unconfigured state, only this error panel, with a link back to
            // dashboard/printers, is rendered.
            builder.OpenComponent<SoftwareConfigError>(78);
            builder.AddComponentParameter(79, "Description",
                (string)L["The Personal Print Manager is not properly configured to allow printers to be added. Please contact your system administrator for assistance."]);
            builder.AddComponentParameter(80, "BackText", (string)L["Return to My Printers"]);
            builder.AddComponentParameter(81, "BackUri", "dashboard/printers");
            builder.CloseComponent();
        }
    }

    protected override void OnInitialized()
    {
        // The page counts as configured if either setting is non-empty. For example, GatewayUrl
        // alone set and ServerXUrl missing gives true; both empty or missing gives false.
        IsConfigured = !string.IsNullOrEmpty(Configuration["ServerXUrl"]) ||
                       !string.IsNullOrEmpty(Configuration["GatewayUrl"]);

        // DoNotRemoveValue leaves the saved search in session data, so returning to the page again
        // restores the same query.
        Mask.SearchText = SessionData.Load(FindPrinterSearchTextSaveKey, SessionDataLoadOptions.DoNotRemoveValue);

        IsLoading = false;
    }

    private bool IsTableLoading { get; set; }
    /// <summary>
    /// This is set only by LocationChangedAsync and controls whether the FloorPlan component is
    /// rendered.
    /// </summary>
    private bool AtEndpoint { get; set; }

    /// <summary>
    /// This runs after every render, not only the first, so the tour steps follow whatever elements
    /// are currently present, such as the floor plan.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await DriverHelper.UpdateDriverStepsAsync(JSRuntime, GetDriverSteps());
    }

    /// <summary>
    /// Only changes to SearchText trigger a search; for any other field it just re-renders. The
    /// handler relies on _printerTable having been captured, which is true once the page has
    /// rendered in its configured state.
    /// </summary>
    private async void HandleFieldChangedAsync(object sender, FieldChangedEventArgs args,
        ValidationMessageStore messageStore)
    {
        if (args.FieldIdentifier.FieldName.Equals(nameof(Mask.SearchText)))
        {
            // A query over 1024 characters gets a validation message and skips both refreshes, so
            // neither the table nor the floor plan receives it.
            if (Mask.SearchText.Length > 1024)
            {
                messageStore.Add(() => Mask.SearchText, "Query cannot be greater than 1024 characters");
                return;
            }

            // The non-short-circuiting | makes both refreshes run even when the table refresh
            // fails. A missing floor plan counts as success, so one shared error is added if
            // either refresh returns false.
            if (!await _printerTable.RefreshDueToMaskChangeAsync() |
                !await (_floorPlan?.RefreshDueToMaskChangeAsync() ?? Task.FromResult(true)))
            {
                messageStore.Add(() => Mask.SearchText, "Search failed. Please verify your query and try again.");
            }
        }

        // A re-render is requested so that any message just added to the store appears in the
        // ValidationTooltip.
        StateHasChanged();
    }

    private async Task PrinterLocationClickedAsync(string loc)
    {
        // Clicking a location in the table is passed to the navigator, which then raises
        // OnLocationChanged and OnMaskChanged itself as it moves.
        await _locationNavigator.LocationSelectedAsync(loc);
    }

    /// <summary>
    /// The mask argument is ignored because it is the shared Mask. The table is refreshed first and
    /// the floor plan afterwards, one after the other, and no failure result is reported here.
    /// </summary>
    private async Task MaskChangedAsync(VpsxPrinterPagingMask mask)
    {
        await _printerTable.RefreshDueToMaskChangeAsync();
        await (_floorPlan?.RefreshDueToMaskChangeAsync() ?? Task.CompletedTask);
    }

    private async Task LocationChangedAsync(bool isEndpoint)
    {
        // Storing the flag changes whether the next render includes the floor plan, and the tour
        // steps are rebuilt right away.
        AtEndpoint = isEndpoint;
        await DriverHelper.UpdateDriverStepsAsync(JSRuntime, GetDriverSteps());
    }

    private void InstallStatusChanged(PrinterInstallStatus status)
    {
        // Install progress reported by the dialog is forwarded so the table can update the
        // affected row.
        _printerTable.InstallStatusChanged(status);
    }

    private void PrinterTableStatusChanged()
    {
        // The table may raise its status event before its reference capture has run, so that case
        // is ignored.
        if (_printerTable == null)
            return;

        IsTableLoading = _printerTable.IsLoading;
        PaginationStatus = _printerTable.PaginationStatus;
    }

    private async Task OnFloorPlanLoadedAsync(bool success)
    {
        // The success flag is not used; the tour is rebuilt whether or not the floor plan loaded.
        await DriverHelper.UpdateDriverStepsAsync(JSRuntime, GetDriverSteps());
    }

    private async Task OnAddPrinterAsync(VpsxPrinter p)
    {
        // The printer must be set before the modal is shown and before
        // CheckForExistingInstallAsync runs, because that check works on the dialog's current
        // printer.
        _addPrinterDialog.SetPrinter(p);
        await JSRuntime.DisplayModalDialogAsync(_addPrinterDialog.DialogId);
        await _addPrinterDialog.CheckForExistingInstallAsync();
    }

    private async Task OnAddPrinterDialogOptionChosenAsync(ConfirmationDialogEventArgs e)
    {
        // Only Cancel and Ok close the modal; any other option leaves it open for the dialog to
        // handle.
        if (e.Option == ConfirmationButtonType.Cancel || e.Option == ConfirmationButtonType.Ok)
        {
            await JSRuntime.CloseModalDialogAsync(_addPrinterDialog.DialogId);
        }
    }

    /// <summary>
    /// These four paging handlers forward to the table, which updates PaginationStatus through
    /// OnStatusChanged.
    /// </summary>
    private async Task FirstPageAsync()
    {
        await _printerTable.FirstPageAsync();
    }

    private async Task PrevPageAsync()
    {
        await _printerTable.PrevPageAsync();
    }

    private async Task NextPageAsync()
    {
        await _printerTable.NextPageAsync();
    }

    private async Task LastPageAsync()
    {
        await _printerTable.LastPageAsync();
    }

    /// <summary>
    /// The tour steps are returned in display order, and each element value is a CSS id selector
    /// for the element the popover points at.
    /// </summary>
    private List<DriverStep> GetDriverSteps()
    {
        var driverSteps = new List<DriverStep>();

        driverSteps.Add(new DriverStep
        {
            element = "#printer-features",
            popover = new DriverPopover
            {
                title = L["Printer Features"],
                description = L["Filter printers by supported features."],
                position = "right"
            }
        });

        driverSteps.Add(new DriverStep
        {
            element = "#location-navigator",
            popover = new DriverPopover
            {
                title = L["Location Navigator"],
                description = L["Search for printers by location."],
                position = "right"
            }
        });

        driverSteps.Add(new DriverStep
        {
            element = "#my-printers-btn",
            popover = new DriverPopover
            {
                title = L["My Printers"],
                description = L["Click here to view your currently-installed managed printers."]
            }
        });

        driverSteps.Add(new DriverStep
        {
            element = "#search-bar",
            popover = new DriverPopover
            {
                title = L["Search"],
                description = L["Search for a printer by name, feature, location, and more."]
            }
        });

        // The floor plan step is added only when a FloorPlan reference has been captured.
        // Otherwise the tour would point at an element that is not on the page.
        if (_floorPlan != null)
        {
            driverSteps.Add(new DriverStep
            {
                element = "#floor-plan",
                popover = new DriverPopover
                {
                    title = L["Floor Plan"],
                    description = L["Find and install printers from their location on a floor plan."],
                    position = "bottom"
                }
            });
        }

        // The table step is always last, after the optional floor plan step, matching its position
        // below the floor plan in the layout.
        driverSteps.Add(new DriverStep
        {
            element = "#find-printer-table",
            popover = new DriverPopover
            {
                title = L["Find a Printer"],
                description = L["Shows printers that are available to you."],
                position = "left"
            }
        });
        return driverSteps;
    }
}
