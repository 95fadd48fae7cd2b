/*
 * Shows a floor plan image with printer markers laid over it; the mouse wheel zooms the plan and a
 * mouse drag pans it. On start, the component collects the IPP URLs of locally installed printers
 * and loads the plan image for Mask.Location, then tells the parent through OnFloorPlanLoaded
 * whether a plan was found. When the browser fires the image's onload, OnImageLoadAsync reads the
 * container and image sizes through JS, fits the zoom to the container height and builds markers
 * for printers that have map coordinates. The pan offset lives in the injected IDraggable and is
 * applied to both image and markers, while _zoomlevel is passed to every MapPrinter through Scale.
 * The parent can call RefreshDueToMaskChangeAsync to rebuild the markers after it changes Mask.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.UI;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.UI;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.VPSX.Exceptions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public class FloorPlan : ComponentBase
{
    [Inject]
    private IOptionsMonitor<FloorPlanConfigModel> Config { get; set; } = null!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;

    [Inject]
    private IStringLocalizer<Localization> L { get; set; } = null!;

    [Inject]
    private IDraggable Draggable { get; set; } = null!;

    [Inject] 
    private IPrintServerLocationSource LocationSource { get; set; } = null!;

    [Inject]
    private ILocalVpsxPrinterSource LocalVpsxPrinterSource { get; set; } = null!;

    [Inject] 
    private IPrintServerPrinterSource PrinterSource { get; set; } = null!;

    [Inject]
    private ILogger<FloorPlan> Logger { get; set; } = null!;

    /// <summary>
    /// Mask.Location picks the floor plan, and the whole object is sent to the printer query.
    /// LoadPrintersAsync and RefreshDueToMaskChangeAsync write to it, so the parent's instance
    /// changes too.
    /// </summary>
    [Parameter]
    public VpsxPrinterPagingMask Mask { get; set; } = new VpsxPrinterPagingMask();

    /// <summary>
    /// Raised once per LoadFloorPlanAsync call: true when a plan was returned, false when it was
    /// null or a VPSXException was caught.
    /// </summary>
    [Parameter]
    public EventCallback<bool> OnFloorPlanLoaded { get; set; }

    /// <summary>
    /// Each clickable marker icon (install, info and not-authorized) raises this with the same
    /// printer, so the parent decides what each case does.
    /// </summary>
    [Parameter]
    public EventCallback<VpsxPrinter> OnPrinterAdd { get; set; }

    /// <summary>
    /// Stays null until a plan loads. OnImageLoadAsync overwrites its ImageWidth and ImageHeight
    /// with the image's natural size, and the sizing methods dereference it with !.
    /// </summary>
    private VpsxFloorPlan? _floorPlan;

    private List<MapPrinter> _printers = new();
    /// <summary>
    /// Kept between 0.1 and 3 and rounded to one decimal by SetZoomLevel.
    /// </summary>
    private double _zoomlevel = 1;

    /// <summary>
    /// Width and height of the client-map element. A zero means the size is unknown, and
    /// FitMapToContainer then falls back to 725 by 316.
    /// </summary>
    private List<int> _containerSize = new() { 0, 0 };

    private string _imgdata = string.Empty;

    /// <summary>
    /// Indicate that floor plan is still loading
    /// </summary>
    private bool _isLoading = true;

    /// <summary>
    /// Indicate that floor plan image is already loaded
    /// </summary>
    private bool _isImgLoaded;

    /// <summary>
    /// Printers already installed on client machine.
    /// </summary>
    private HashSet<string> _alreadyInstalled = new();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // While loading, nothing is rendered, so the img does not exist and its onload, which
        // drives the printer load, cannot fire.
        if (_isLoading)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-shrink-0 flex-grow-0 overflow-auto feature-section mb-1");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "id", "floor-plan");
        builder.AddAttribute(4, "class", "floorplan-container surface-3 rounded");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "id", "client-map");
        // The grid option is read from the options monitor on each render, so a config change
        // shows up on the next render.
        builder.AddAttribute(7, "class", "floorplan rounded " + (Config.CurrentValue.ShowFloorPlanGrid ? "floorplan-grid" : "") + " ");
        builder.AddAttribute(8, "onwheel", EventCallback.Factory.Create<WheelEventArgs>(this, ScalePlan));
        builder.AddAttribute(9, "onmousedown", EventCallback.Factory.Create<MouseEventArgs>(this, DragStart));
        builder.AddAttribute(10, "onmouseup", EventCallback.Factory.Create<MouseEventArgs>(this, DragEnd));
        builder.AddAttribute(11, "onmousemove", EventCallback.Factory.Create<MouseEventArgs>(this, Drag));

        builder.OpenElement(12, "img");
        builder.AddAttribute(13, "id", "map-image");
        // Hidden until OnImageLoadAsync has fitted the zoom and built the markers.
        builder.AddAttribute(14, "class", ShowClass(_isImgLoaded));
        builder.AddAttribute(15, "draggable", "false");
        builder.AddAttribute(16, "src", _imgdata);
        builder.AddAttribute(17, "onload", EventCallback.Factory.Create<ProgressEventArgs>(this, OnImageLoadAsync));
        // Pan offset from IDraggable, then the zoom factor, both as CSS transforms on the image.
        builder.AddAttribute(18, "style", "transform: " + TranslateString(Draggable.X, Draggable.Y) + " " + ScaleString(_zoomlevel));
        builder.AddAttribute(19, "alt", "Floor Plan");
        builder.CloseElement();

        builder.AddMarkupContent(20, "\n                ");

        builder.OpenElement(21, "div");
        foreach (var p in _printers)
        {
            // The lower-cased status is used as a CSS class on both the marker and its badge area.
            var status = p.Printer.Status.ToString().ToLower();

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "printer-status-icon " + status + " floorplan-printer");
            // Markers are not scaled by CSS. Their LocX/LocY come from MapPrinter.Scale, are moved
            // 14 px up and left, and then get the same pan offset as the image.
            builder.AddAttribute(24, "style", "transform: " + TranslateString(p.LocX - 14, p.LocY - 14) + " " + TranslateString(Draggable.X, Draggable.Y));
            builder.AddAttribute(25, "draggable", "false");

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "floorplan-tooltip");

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "badge-area " + status);

            // Three badge cases: connectable printers show installed or install, pull-print
            // printers show info, and all others show not authorized.
            if (p.Printer.Connect)
            {
                if (p.IsAlreadyInstalled)
                {
                    builder.OpenElement(30, "i");
                    builder.AddAttribute(31, "class", "badge-icon action-icon check selected");
                    builder.AddAttribute(32, "title", L["Printer already installed"].Value);
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(33, "i");
                    builder.AddAttribute(34, "class", "badge-icon action-icon add clickable");
                    builder.AddAttribute(35, "title", L["Install printer"].Value);
                    builder.AddAttribute(36, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnPrinterAdd.InvokeAsync(p.Printer)));
                    builder.CloseElement();
                }
            }
            else if (p.Printer.IsPullPrint)
            {
                builder.OpenElement(37, "i");
                builder.AddAttribute(38, "class", "badge-icon action-icon info clickable");
                builder.AddAttribute(39, "title", L["More information"].Value);
                builder.AddAttribute(40, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnPrinterAdd.InvokeAsync(p.Printer)));
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(41, "i");
                builder.AddAttribute(42, "class", "badge-icon action-icon no clickable");
                builder.AddAttribute(43, "title", L["Not authorized to install this printer"].Value);
                builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnPrinterAdd.InvokeAsync(p.Printer)));
                builder.CloseElement();
            }

            builder.CloseElement();

            builder.AddMarkupContent(45, "\n\n                                ");

            builder.OpenElement(46, "div");
            builder.AddAttribute(47, "class", "map-tooltip-details");

            builder.OpenElement(48, "span");
            builder.AddAttribute(49, "class", "map-tooltip-prtname text-truncate");
            builder.AddContent(50, p.Printer.Printer);
            builder.CloseElement();

            builder.AddMarkupContent(51, "\n                                    ");

            builder.OpenElement(52, "span");
            builder.AddAttribute(53, "class", "map-tooltip-prtlname text-truncate");
            builder.AddContent(54, p.Printer.LongName);
            builder.CloseElement();

            builder.AddMarkupContent(55, "\n\n                                    ");

            builder.OpenElement(56, "div");
            builder.AddAttribute(57, "class", "printer-props d-flex flex-row");
            builder.OpenComponent<PrinterPropertyIcons>(58);
            builder.AddComponentParameter(59, "Printer", p.Printer);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.AddMarkupContent(60, "\n\n                                <i class=\"map-tooltip-tip\"></i>");

            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The installed set is filled before the plan loads, so it is ready when the markers are built
    /// after the image's onload.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Get locally installed VPSX printers.
        var localInstalledPrinters = await LocalVpsxPrinterSource.GetLocalVpsxPrintersAsync();

        // Add the printers to the already installed printer's list
        // for a faster verification to indicate that the printer is already installed.
        foreach (var localPrinter in localInstalledPrinters)
        {
            // Keyed by IPP URL, matching the lookup in LoadPrintersAsync; duplicate URLs collapse
            // into one entry.
            _alreadyInstalled.Add(localPrinter.VpsxPrinter.IppUrl);
        }

        await LoadFloorPlanAsync(Mask.Location);
    }

    /// <summary>
    /// async void because it is the img onload handler. The automatic render after the callback
    /// happens at the first await, so the explicit StateHasChanged at the end is what shows the
    /// loaded state. Errors are caught here because nothing can await this method.
    /// </summary>
    private async void OnImageLoadAsync()
    {
        try
        {
            // Both JS functions return a two-item list: index 0 is the width, index 1 the height.
            var containerSize = await JSRuntime.InvokeAsync<List<int>>("getClientWidthHeight", "client-map");
            _containerSize = containerSize;

            var image = await JSRuntime.InvokeAsync<List<int>>("getNaturalWidthHeight", "map-image");
            _floorPlan!.ImageWidth = image[0];
            _floorPlan!.ImageHeight =  image[1];

            // Fitting comes before loading printers, so new markers are scaled with the fitted
            // _zoomlevel.
            FitMapToContainer();
            await LoadPrintersAsync();

            _isImgLoaded = true;

            StateHasChanged();
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to process loaded floor plan image");
        }
    }

    private async Task LoadFloorPlanAsync(string location)
    {
        try
        {
            // A null result or a VPSXException leaves _isLoading true, so the component renders
            // nothing; other exceptions propagate to OnInitializedAsync.
            _floorPlan = await LocationSource.GetFloorPlanAsync(location);

            if (_floorPlan is not null)
            {
                // The raw image bytes are embedded as a base64 data URI, so no separate image
                // request is made.
                _imgdata = $"data:image;base64,{Convert.ToBase64String(_floorPlan.ImageData)}";

                _isLoading = false;
            }
            else
            {
                Logger.LogError("Failed to load floor plan: Floor Plan is null");
            }
        }
        catch (VPSXException ex)
        {
            Logger.LogError(ex, "Failed to load floor plan");
        }


        await OnFloorPlanLoaded.InvokeAsync(_floorPlan is not null);
    }

    private async Task<bool> LoadPrintersAsync()
    {
        // With no plan loaded, it returns true without querying printers.
        if (!_isLoading)
        {
            try
            {

                // A single page is requested, with the page size set to 200 on the shared Mask.
                Mask.ItemsPerPage = 200;

                var vpsxPrinterPage = await PrinterSource.GetPrinterPageAsync(Mask);

                // Cleared only after the fetch succeeds, so a failed fetch keeps the previous
                // markers.
                _printers.Clear();

                foreach (var printer in vpsxPrinterPage.Printers)
                {
                    // A coordinate of -1 means the printer has no position on the map, so it gets
                    // no marker.
                    if(printer.MapX != -1 && printer.MapY != -1)
                    {
                        var mapPrinter = new MapPrinter
                        {
                            Printer = printer,
                            IsAlreadyInstalled = _alreadyInstalled.Contains(printer.IppUrl)
                        };

                        _printers.Add(mapPrinter);

                        // Positions are computed from the current zoom and the natural image size.
                        mapPrinter.Scale(_zoomlevel, _floorPlan!.ImageWidth, _floorPlan!.ImageHeight);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Failed to load printers");
                return false;
            }
        }
        
        return true;
    }

    /// <summary>
    /// Resets the scroll position and the name and VPSID filters before reloading, so the new mask
    /// is queried from the start without those filters. Returns LoadPrintersAsync's success flag.
    /// </summary>
    public async Task<bool> RefreshDueToMaskChangeAsync()
    {
        Mask.Scroll = 0;
        Mask.PrinterName = null;
        Mask.PrinterLongName = null;
        Mask.VPSID = null;
        var result = await LoadPrintersAsync();
        
        return result;
    }

    private void DragStart(MouseEventArgs e)
    {
        Draggable.DragStart(e.ClientX, e.ClientY);
    }

    private void DragEnd(MouseEventArgs e)
    {
        Draggable.DragEnd();
    }

    private void Drag(MouseEventArgs e)
    {
        Draggable.Drag(e.ClientX, e.ClientY);
    }

    /// <summary>
    /// Wheel up (negative DeltaY) zooms in by 0.1, wheel down zooms out, and a zero delta changes
    /// nothing.
    /// </summary>
    private void ScalePlan(WheelEventArgs e)
    {
        if(e.DeltaY < 0)
        {
            ZoomIn();
        }
        else if(e.DeltaY > 0)
        {
            ZoomOut();
        }
    }

    private void ZoomOut()
    {
        SetZoomLevel(_zoomlevel - 0.1);
    }

    private void ZoomIn()
    {
        SetZoomLevel(_zoomlevel + 0.1);
    }

    /// <summary>
    /// Rounding first removes float drift, for example 0.3 + 0.1 gives 0.4000000000000001, which
    /// becomes 0.4. Values outside 0.1 to 3 are ignored rather than clamped: zooming out at 0.1
    /// gives 0.0 and nothing changes. Each existing marker is rescaled to the new level.
    /// </summary>
    private void SetZoomLevel(double scalar)
    {
        scalar = Math.Round(scalar, 1);
        if(scalar >= 0.1 && scalar <= 3)
        {
            _zoomlevel = scalar;

            foreach (var printer in _printers)
            {
                printer.Scale(scalar, _floorPlan!.ImageWidth, _floorPlan!.ImageHeight);
            }
        }
    }

    /// <summary>
    /// Fits the plan's height to the container and centres it. For example, a container of 800 by
    /// 400 and an image of 1000 by 500 give a zoom of 0.8. The horizontal offset is (500 × 0.8 −
    /// 500) + (800 − 800) / 2 = −100 and the vertical offset is (250 × 0.8 − 250) + 0 = −50. The
    /// first term offsets the shift a centre-based scale causes, and the second centres the
    /// leftover space.
    /// </summary>
    private void FitMapToContainer()
    {
        var cw = _containerSize[0] != 0 ? _containerSize[0] : 725;
        var ch = _containerSize[1] != 0 ? _containerSize[1] : 316;

        var iw = _floorPlan!.ImageWidth;
        var ih = _floorPlan!.ImageHeight;

        var zoom = (double)ch / ih;
        SetZoomLevel(zoom);
        // Rounded the same way SetZoomLevel stores it, so the offsets match the applied zoom.
        zoom = Math.Round(zoom, 1);

        var ox = (int)Math.Round(((iw / 2 * zoom) - iw / 2) + ((cw - iw * zoom) / 2));
        var oy = (int)Math.Round(((ih / 2 * zoom) - ih / 2) + ((ch - ih * zoom) / 2));

        // The offset is applied as a synthetic drag from (0, 0) to (ox, oy) through IDraggable.
        Draggable.DragStart(0, 0);
        Draggable.Drag(ox, oy);
        Draggable.DragEnd();
    }

    private static string TranslateString(int x, int y) => $"translate({x}px, {y}px)";

    /// <summary>
    /// Invariant formatting keeps a dot as the decimal separator, which CSS requires, whatever the
    /// server culture.
    /// </summary>
    private static string TranslateString(double x, double y) => FormattableString.Invariant($"translate({x}px, {y}px)");

    /// <summary>
    /// Same invariant formatting, so a zoom of 0.8 is written as scale(0.8).
    /// </summary>
    private static string ScaleString(double s) => $"scale({s.ToString(System.Globalization.CultureInfo.InvariantCulture)})";

    private static string ShowClass(bool prop) => prop ? "show" : string.Empty;
}
