using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using PrinterStatus = TALMEVIO.VPSX.VpsxPrinterStatus;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

    /*
     * This component renders a single Printer object, of most-recently known status. Since we hold an instance of the
     * printer object itself, this is an update-in-place action, so cannot rely upon OnInitializedAsync(), which will only ever fire on initial build,
     * rather than each parameter change.
     */
    /// <summary>
    /// Local RPS-VPSX Service Printer Queue Item Component
    /// </summary>
    public class LocalVpsxPrinterItemComponent : ComponentBase
    {
        #region DI Properties

        /// <summary>
        /// Printer Selector service
        /// </summary>
        [Inject]
        private PrinterSelector PrinterSelector { get; set; } = null!;

        /// <summary>
        /// Localization service
        /// </summary>
        [Inject]
        private IStringLocalizer<Localization> L { get; set; } = null!;

        /// <summary>
        /// VPSX service
        /// </summary>
        [Inject]
        private IPrintServerPrinterSource VpsxService { get; set; } = null!;

        #endregion

        #region Component Parameters

        /// <summary>
        /// RPS-VPSX Service Printer
        /// </summary>
        [Parameter]
        public LocalVpsxPrinter Printer { get; set; } = null!;

        /// <summary>
        /// Bind to set the default printer
        /// </summary>
        [Parameter]
        public EventCallback<LocalVpsxPrinter> OnSetDefaultPrinter { get; set; }

        /// <summary>
        /// When the control is clicked
        /// </summary>
        [Parameter]
        public EventCallback<LocalVpsxPrinter> OnClick { get; set; }

        #endregion

        #region Model Properties

        /// <summary>
        /// Whether the printer is currently selected
        /// </summary>
        private bool IsSelected => PrinterSelector.IsSelected(Printer);

        /// <summary>
        /// A value to indicate if our info is loading
        /// </summary>
        private bool IsLoading { get; set; } = false;

        /// <summary>
        /// A CSS class to control various UI elements
        /// </summary>
        private string StatusClass { get; set; } = "loading";

        /// <summary>
        /// The error that occurred reading print jobs
        /// </summary>
        private string LoadErrorMessage { get; set; } = string.Empty;

        #endregion

        #region Protected Methods

        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed per source position, and each branch below uses its own
            // range, so the renderer can diff elements across renders. Renumbering or reusing a
            // number in two branches makes Blazor rebuild or mismatch elements.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column my-1 feature-item selectable clickable local-printer surface-2 " + (IsSelected ? "selected" : ""));
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { PrinterSelector.SetSelected(Printer); }));

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex flex-column");

            // header row: status icon, name and default badge
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-flex flex-row align-items-center");

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "d-flex flex-row justify-content-center align-items-center p-0");
            // A failed load is checked first, so the warning icon wins over both the spinner and
            // the normal status icon.
            if (Printer.IsLoadFailed)
            {
                builder.OpenElement(9, "span");
                builder.AddAttribute(10, "class", "d-flex justify-content-center align-items-center");
                builder.AddAttribute(11, "title", L["Unknown"].Value);
                builder.AddMarkupContent(12, "<i class=\"bi bi-exclamation-triangle-fill bi-warning bi-med\"></i>");
                builder.CloseElement();
            }
            else if (IsLoading)
            {
                builder.OpenElement(13, "span");
                builder.AddAttribute(14, "class", "d-flex justify-content-center align-items-center printer-status-icon loading");
                builder.AddAttribute(15, "title", L["Loading..."].Value);
                builder.AddMarkupContent(16, "<i class=\"d-flex oi oi-reload oi-16 anim-spin\"></i>");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(17, "span");
                builder.AddAttribute(18, "class", "printer-status-icon " + StatusClass);
                // StatusString is used as a localization key, so a status with no resource entry
                // shows the raw key.
                builder.AddAttribute(19, "title", L[Printer.VpsxPrinter.StatusString].Value);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.AddMarkupContent(20, "\n            ");

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "d-flex flex-row mx-3 overflow-hidden printer-name");
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "font-weight-bold text-truncate");
            builder.AddAttribute(25, "title", L["Printer queue name is {0}", Printer?.VpsxPrinter?.Printer].Value);
            builder.AddContent(26, L[Printer?.FormattedDisplayName()].Value);
            builder.CloseElement();
            builder.CloseElement();

            // Only a printer that is not the default gets a clickable badge. The default printer's
            // badge is plain text with no handler.
            if (!Printer.IsDefault)
            {
                builder.OpenElement(27, "a");
                builder.AddAttribute(28, "class", "ml-auto flex-shrink-0 default-badge not-default");
                builder.AddAttribute(29, "title", L["Set as Default Printer"].Value);
                // The click also bubbles to the tile's own handler, so setting the default also
                // selects this printer.
                builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await OnSetDefaultPrinter.InvokeAsync(Printer)));
                builder.OpenElement(31, "div");
                builder.AddAttribute(32, "class", "d-flex flex-row ml-auto px-2 py-1");
                builder.AddContent(33, L["Default"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(34, "div");
                builder.AddAttribute(35, "class", "d-flex flex-row flex-shrink-0 ml-auto px-2 py-1 default-badge default");
                builder.AddContent(36, L["Default"].Value);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.AddMarkupContent(37, "\n        ");

            // detail rows: long name and location
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "d-sm-flex flex-column");

            var hasLongName = !string.IsNullOrEmpty(Printer.VpsxPrinter.LongName);
            if (hasLongName)
            {
                builder.OpenElement(40, "div");
                builder.AddAttribute(41, "class", "d-flex flex-row mt-2 printer-long-name");
                builder.OpenElement(42, "span");
                builder.AddAttribute(43, "class", "small text-break");
                builder.AddContent(44, Printer.VpsxPrinter.LongName);
                builder.CloseElement();
                builder.CloseElement();
            }

            if (!string.IsNullOrEmpty(Printer.VpsxPrinter.Location))
            {
                builder.OpenElement(45, "div");
                // The location's top margin shrinks to 1 when a long name sits above it, and stays
                // 2 when the location is the first detail row.
                builder.AddAttribute(46, "class", "d-flex flex-row mt-" + (hasLongName ? "1" : "2") + " printer-location");
                builder.AddMarkupContent(47, "<i class=\"bi bi-geo-alt-fill mr-2 flex-shrink-0\"></i>\n                    ");
                builder.OpenElement(48, "span");
                builder.AddAttribute(49, "class", "small text-break");
                builder.AddContent(50, Printer.VpsxPrinter.Location);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <inheritdoc />
        protected override async Task OnParametersSetAsync()
        {
            // Fetch only while the status is still Unknown and no earlier attempt has failed. A
            // failed load sets IsLoadFailed, which stops every later parameter update from
            // fetching again. A successful load leaves a status other than Unknown.
            if (Printer.VpsxPrinter.Status == PrinterStatus.Unknown && Printer.IsLoadFailed == false)
            {
                await UpdateDetailsAsync();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Obtain the printer details via its IPP URL; on failure the printer is flagged as failed to load
        /// </summary>
        private async Task UpdateDetailsAsync()
        {
            // Blazor renders once when this lifecycle task first yields, so setting the flag
            // before the await is what makes the spinner appear while the request runs.
            IsLoading = true;

            try
            {
                var printer = await VpsxService.GetPrinterAsync(Printer.VpsxPrinter?.IppUrl);
                //because of differences in port, the request may not have succeeded. Catch the status, and throw if required to flag the exception.
                if (printer == null || printer.Status == PrinterStatus.Unknown)
                {
                    throw new Exception("Failed to retrieve printer information via IPP URL");
                }

                // Printer is a shared object, so this replaces its details in place and the parent
                // sees the new status without a parameter change.
                Printer.VpsxPrinter = printer;
                // The CSS class is the status enum name in lower case, which the status icon
                // styles depend on.
                StatusClass = Printer.VpsxPrinter.Status.ToString().ToLowerInvariant();
                Printer.IsLoadFailed = false;
            }
            catch (Exception e)
            {
                // The status text is set to the localized Unknown, so the printer reads as Unknown
                // wherever its status text is shown.
                Printer.VpsxPrinter.StatusString = L["Unknown"];
                LoadErrorMessage = e.Message;
                StatusClass = "load-failed";
                Printer.IsLoadFailed = true;
            }
            finally
            {
                IsLoading = false;
                // The selector is told about both outcomes, including failures, because this runs
                // in finally.
                PrinterSelector.DetailsLoaded(Printer);
            }
        }

        #endregion
    }
