using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Full-page notice that a feature cannot be used with the current configuration, with a link back
/// to a working page.
/// </summary>
public class SoftwareConfigError : ComponentBase
{
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// Already localized explanation
    /// </summary>
    [Parameter] public string Description { get; set; } = default!;

    /// <summary>
    /// Already localized text of the back link
    /// </summary>
    [Parameter] public string BackText { get; set; } = default!;

    /// <summary>
    /// Relative address of the back link, e.g. "dashboard/printers"
    /// </summary>
    [Parameter] public string BackUri { get; set; } = default!;


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "software-config-error d-flex flex-column align-items-center justify-content-center h-100 p-3");
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "alert alert-warning");
        __builder.AddAttribute(4, "role", "alert");
        __builder.OpenElement(5, "h4");
        __builder.AddContent(6, L["Configuration Required"].Value);
        __builder.CloseElement();
        __builder.OpenElement(7, "p");
        __builder.AddContent(8, Description);
        __builder.CloseElement();
        __builder.CloseElement();
        if (!string.IsNullOrEmpty(BackUri))
        {
            __builder.OpenElement(9, "a");
            __builder.AddAttribute(10, "href", BackUri);
            __builder.AddAttribute(11, "class", "btn btn-primary");
            __builder.AddContent(12, BackText);
            __builder.CloseElement();
        }
        __builder.CloseElement();
    }
}
