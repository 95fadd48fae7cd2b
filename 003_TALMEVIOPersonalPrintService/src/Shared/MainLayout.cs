using Microsoft.AspNetCore.Components;

using TALMEVIO.Util;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Default layout of the routed pages: the page container, styled per OS, around the page body.
/// </summary>
public class MainLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "page-container page-container-" + RuntimeInformationHelper.OsName);
        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "body-wrapper h-100 overflow-auto");
        __builder.AddContent(4, Body);
        __builder.CloseElement();
        __builder.CloseElement();
    }
}
