using Microsoft.AspNetCore.Components;

using TALMEVIO.PersonalPrint.Service.Pages.Dashboard;
using TALMEVIO.Util;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Layout of the dashboard pages: the title bar on top, the side navigation on the left and the
/// page body beside it.
/// </summary>
public class DashboardSidebarLayout : LayoutComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "page-container page-container-" + RuntimeInformationHelper.OsName + " d-flex flex-column h-100");

        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "titlebar-wrapper");
        __builder.OpenComponent<Titlebar>(4);
        __builder.CloseComponent();
        __builder.CloseElement();

        __builder.OpenElement(5, "div");
        __builder.AddAttribute(6, "class", "body-wrapper d-flex flex-row flex-grow-1 overflow-hidden");
        __builder.OpenComponent<Sidebar>(7);
        __builder.CloseComponent();
        __builder.OpenElement(8, "div");
        __builder.AddAttribute(9, "id", "page-content");
        __builder.AddAttribute(10, "class", "d-flex flex-column flex-grow-1 flex-shrink-1 overflow-auto");
        __builder.AddContent(11, Body);
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.CloseElement();
    }
}
