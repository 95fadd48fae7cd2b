using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Content of the router's NotFound branch, shown in the default layout.
/// </summary>
public class NotFoundView : ComponentBase
{
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<LayoutView>(0);
        __builder.AddComponentParameter(1, nameof(LayoutView.Layout), typeof(MainLayout));
        __builder.AddComponentParameter(2, nameof(LayoutView.ChildContent), (RenderFragment)(content =>
        {
            content.OpenElement(3, "div");
            content.AddAttribute(4, "class", "alert alert-warning m-3");
            content.AddAttribute(5, "role", "alert");
            content.AddContent(6, L["Sorry, there's nothing at this address."].Value);
            content.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
