using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TALMEVIO.PersonalPrint.Service.Models.Print;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// One selectable row of <see cref="DsrManagedPrinterList"/>: the printer's name and location. A
/// click reports the printer; the list decides which row is selected.
/// </summary>
public class ManagedPrinterItem : ComponentBase
{
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// The printer shown
    /// </summary>
    [Parameter] public ManagedPrinter Printer { get; set; } = default!;

    /// <summary>
    /// Whether the row is shown as selected
    /// </summary>
    [Parameter] public bool IsSelected { get; set; }

    /// <summary>
    /// Occurs when the user clicks on the row
    /// </summary>
    [Parameter] public EventCallback<ManagedPrinter> OnSelected { get; set; }


    /// <summary>
    /// The long name is preferred over the print server name, which is preferred over the local
    /// name, e.g. a printer without a long name shows "PR-109".
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        var name = !string.IsNullOrEmpty(Printer?.VpsxPrinterLongName) ? Printer.VpsxPrinterLongName
            : !string.IsNullOrEmpty(Printer?.VpsxPrinterName) ? Printer.VpsxPrinterName
            : Printer?.LocalName;

        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "d-flex flex-row w-100 my-1 px-3 py-2 selectable clickable printer surface-3 feature-item " + (IsSelected ? "selected" : ""));
        __builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnSelected.InvokeAsync(Printer)));

        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");
        __builder.OpenElement(5, "span");
        __builder.AddAttribute(6, "class", "font-weight-bold");
        __builder.AddContent(7, name);
        __builder.CloseElement();
        if (!string.IsNullOrEmpty(Printer?.VpsxLocation))
        {
            __builder.OpenElement(8, "span");
            __builder.AddAttribute(9, "class", "text-muted");
            __builder.AddContent(10, L["Location"].Value + ": " + Printer.VpsxLocation);
            __builder.CloseElement();
        }
        __builder.CloseElement();

        if (IsSelected)
        {
            __builder.AddMarkupContent(11, "<i class=\"bi bi-check-lg flex-shrink-0 align-self-center\"></i>");
        }

        __builder.CloseElement();
    }
}
