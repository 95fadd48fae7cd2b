/*
 * Shows a paged table of print-server printers and marks the rows whose IPP URL is already in the
 * locally installed set. OnInitializedAsync fills that set from the local source before the first
 * load, so the first page already carries installed flags. LoadPrintersAsync does every fetch: it
 * clears the rows, reports a loading status through OnStatusChanged, wraps the returned page, and
 * reports the final status. The paging methods write the key of the first or last row plus a
 * scroll offset into Mask before reloading. InstallStatusChanged keeps the installed set and the
 * visible rows in sync after an install or removal.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.PersonalPrint.Service.Shared;
using TALMEVIO.PersonalPrint.Service.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public partial class FindPrinterTable
{
    [Inject]
    private IStringLocalizer<Localization> L { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private ILocalVpsxPrinterSource LocalVpsxPrinterSource { get; set; }

    [Inject]
    private IPrintServerPrinterSource VpsxPrinterSource { get; set; }

    [Inject]
    private ILogger<FindPrinterTable> Logger { get; set; }

    [Parameter]
    public VpsxPrinterPagingMask Mask { get; set; } = new();

    [Parameter]
    public EventCallback<string> OnLocationClicked { get; set; }

    [Parameter]
    public EventCallback<VpsxPrinter> OnPrinterAdd { get; set; }

    [Parameter]
    public EventCallback<string> OnStatusChanged { get; set; }

    /// <summary>
    /// Empty when the last page came back without valid pagination info.
    /// </summary>
    public string PaginationStatus { get; set; } = string.Empty;

    private VpsxPrinterVM[] Printers { get; set; } = [];

    /// <summary>
    /// IPP URLs of installed printers; it lives across page loads, so each newly fetched page can
    /// be flagged from it.
    /// </summary>
    private HashSet<string> _alreadyInstalled = new();

    public bool IsLoading { get; set; } = false;

    /// <summary>
    /// Each capability is exposed as a "supported" or "unsupported" string for the rendered table.
    /// </summary>
    private class VpsxPrinterVM : ModelWrapper<VpsxPrinter>
    {
        public string ColorClass
        {
            get
            {
                if (!Model.IsColor) {
                    return "unsupported";
                }
                return "supported";
            }
        }

        public string DuplexClass
        {
            get
            {
                if (!Model.IsDuplex) {
                    return "unsupported";
                }
                return "supported";
            }
        }
        public string StapleClass
        {
            get
            {
                if (!Model.IsStaple) {
                    return "unsupported";
                }
                return "supported";
            }
        }
        public string PullPrintClass
        {
            get
            {
                if (!Model.IsPullPrint) {
                    return "unsupported";
                }
                return "supported";
            }
        }
        public string PersonalQClass
        {
            get
            {
                if (!Model.IsPersonalQ) {
                    return "unsupported";
                }
                return "supported";
            }
        }
        public string MobilePrintClass
        {
            get
            {
                if (!Model.IsMobilePrint) {
                    return "unsupported";
                }
                return "supported";
            }
        }
        /// <summary>
        /// Nine entries in fixed order, UserProp01 first and UserProp09 last.
        /// </summary>
        public List<string> UserProps
        {
            get
            {
                return new List<string> {
                    Model.UserProp01?"supported":"unsupported",
                    Model.UserProp02?"supported":"unsupported",
                    Model.UserProp03?"supported":"unsupported",
                    Model.UserProp04?"supported":"unsupported",
                    Model.UserProp05?"supported":"unsupported",
                    Model.UserProp06?"supported":"unsupported",
                    Model.UserProp07?"supported":"unsupported",
                    Model.UserProp08?"supported":"unsupported",
                    Model.UserProp09?"supported":"unsupported"
                };
            }
        }

        /// <summary>
        /// Starts false and is set by LoadPrintersAsync after wrapping, then updated by
        /// InstallStatusChanged.
        /// </summary>
        public bool IsAlreadyInstalled { get; set; }

        public bool Connect => Model.Connect;
    }
    protected override async Task OnInitializedAsync()
    {
        var vpsxPrinters = await LocalVpsxPrinterSource.GetLocalVpsxPrintersAsync();
        foreach (var printer in vpsxPrinters)
        {
            // The set ignores duplicate URLs, so repeated local entries are harmless.
            _alreadyInstalled.Add(printer.VpsxPrinter.IppUrl);
        }
        await LoadPrintersAsync();
    }

    public async Task<bool> RefreshDueToMaskChangeAsync()
    {
        // Clears the row keys and the scroll offset so the fetch starts from the beginning. Any
        // other Mask settings are left as they are.
        Mask.Scroll = 0;
        Mask.PrinterName = null;
        Mask.PrinterLongName = null;
        Mask.VPSID = null;
        var result = await LoadPrintersAsync();
        return result;
    }

    private async Task<bool> LoadPrintersAsync()
    {
        // Rows are cleared before the fetch, so a failed load shows no stale rows. The empty array
        // also makes the Prev and Next guards do nothing afterwards.
        Printers = [];

        IsLoading = true;
        PaginationStatus = L["Loading..."];
        await OnStatusChanged.InvokeAsync(PaginationStatus);

        // The catch runs before the finally, so after a failure the status that gets reported is
        // the error text, not the loading text.
        try {
            try {
                var printerPage = await VpsxPrinterSource.GetPrinterPageAsync(Mask);
                // A null page or a null printer list yields an empty table instead of an
                // exception.
                Printers = printerPage?.Printers?.ToWrapperArray<VpsxPrinterVM, VpsxPrinter>() ?? [];
                foreach (var printer in Printers)
                {
                    // Installed state is matched by IPP URL against the installed set.
                    printer.IsAlreadyInstalled = _alreadyInstalled.Contains(printer.Model.IppUrl);
                }
                // Comparing with true also covers a null PaginationInfo.
                if (printerPage?.PaginationInfo?.IsValid == true) {
                    var firstDisplayedItem = printerPage.PaginationInfo?.FirstItem ?? 0;
                    var lastDisplayedItem = printerPage.PaginationInfo?.LastItem ?? 0;
                    var numItemsAvailable = printerPage.PaginationInfo?.ItemCount ?? 0;
                    PaginationStatus = L["Displaying {0} to {1} of {2}", firstDisplayedItem, lastDisplayedItem, numItemsAvailable];
                } else {
                    PaginationStatus = "";
                }
                return true;
            }
            catch (Exception ex) {
                PaginationStatus = L["Error"];
                await JSRuntime.DisplayErrorAsync("Personal Print Manager Error", L["Failed to load printers"], ex);
                return false;
            }
        }
        finally {
            // Runs on success and on failure, so IsLoading never stays set and listeners always
            // get the final status.
            IsLoading = false;
            await OnStatusChanged.InvokeAsync(PaginationStatus);
        }
    }

    public async Task FirstPageAsync()
    {
        // Navigation is ignored while a load is running.
        if (!IsLoading) {
            await RefreshDueToMaskChangeAsync();
        }
    }

    public async Task PrevPageAsync()
    {
        if (!IsLoading && Printers.Length > 0) {
            // Uses the first row's key with a scroll back of one full page; with ItemsPerPage 20,
            // Scroll becomes -20.
            var firstPrinter = Printers.First();
            Mask.PrinterName = firstPrinter.Model.Printer;
            Mask.PrinterLongName = firstPrinter.Model.LongName;
            Mask.VPSID = firstPrinter.Model.VPSID;
            Mask.Scroll = -1 * Mask.ItemsPerPage;
            await LoadPrintersAsync();
        }
    }

    public async Task NextPageAsync()
    {
        if (!IsLoading && Printers.Length > 0) {
            // Uses the last row's key with a scroll of 1 to read forward from that row.
            var lastPrinter = Printers.Last();
            Mask.PrinterName = lastPrinter.Model.Printer;
            Mask.PrinterLongName = lastPrinter.Model.LongName;
            Mask.VPSID = lastPrinter.Model.VPSID;
            Mask.Scroll = 1;
            await LoadPrintersAsync();
        }
    }

    public async Task LastPageAsync()
    {
        if (!IsLoading) {
            // Puts the same fixed name into all three key fields. The scroll goes back one less
            // than a page; with ItemsPerPage 20, Scroll becomes -19.
            Mask.PrinterName = "ZZZZZZ";
            Mask.PrinterLongName = Mask.PrinterName;
            Mask.VPSID = Mask.PrinterName;
            Mask.Scroll = (-1 * Mask.ItemsPerPage) + 1;
            await LoadPrintersAsync();
        }
    }

    public void InstallStatusChanged(PrinterInstallStatus status)
    {
        // Returns with no change when the status, its printer or the URL is null or empty.
        if (string.IsNullOrEmpty(status?.Printer?.IppUrl) || Printers == null) {
            return;
        }
        // The set is updated even when no visible row matches, so a later page load still shows
        // the right state.
        if (status.AlreadyInstalled) {
            _alreadyInstalled.Add(status.Printer.IppUrl);
        } else {
            _alreadyInstalled.Remove(status.Printer.IppUrl);
        }
        // Only the first matching row is updated, and the component re-renders only when a row
        // matches.
        foreach(var p in Printers) {
            if (!string.IsNullOrEmpty(p?.Model?.IppUrl) && status.Printer.IppUrl.Equals(p.Model.IppUrl)) {
                p.IsAlreadyInstalled = status.AlreadyInstalled;
                StateHasChanged();
                return;
            }
        }
    }
}
