/*
 * Hand-written root Blazor component. It cascades the host parameters and wraps routing in a
 * cascading authentication state. Matched routes go to an authorizing route view with MainLayout,
 * and unmatched ones go to NotFoundView. After that tree it renders the Blazor Server reconnection
 * modal, with localized text for lost, failed and rejected connections and a restart button wired
 * to a page script.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using TALMEVIO.PersonalPrint.Service.Resources;
using TALMEVIO.PersonalPrint.Service.Shared;

namespace TALMEVIO.PersonalPrint.Service;

public class App : ComponentBase
{
    /// <summary>
    /// Cascaded unchanged to every descendant under the name HostParams.
    /// </summary>
    [Parameter] public BlazorHostParameters HostParams { get; set; }

    /// <summary>
    /// Text is looked up by English keys. With the default resource-based localizer, a key missing
    /// from the resources comes back as the key itself, so the English wording still shows.
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The renderer diffs frames by these sequence numbers, so each one must stay a literal
        // that is unique within its builder and is never computed.
        builder.OpenComponent<CascadingValue<BlazorHostParameters>>(0);
        builder.AddComponentParameter(1, "Value", HostParams);
        // This is a named cascade. Consumers must declare [CascadingParameter(Name =
        // "HostParams")], because a type-only cascading parameter does not receive a named value.
        builder.AddComponentParameter(2, "Name", "HostParams");
        // BuildAuthenticationState builds this child content and nests the router inside it, so
        // every routed page sees both cascades.
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildAuthenticationState);
        builder.CloseComponent();

        builder.AddMarkupContent(14, "\n\n");
        // The Blazor Server client finds this element by id and changes its class to
        // components-reconnect-show, -failed or -rejected as the connection state changes. It
        // starts with the hide class.
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "id", "components-reconnect-modal");
        builder.AddAttribute(17, "class", "components-reconnect-hide");

        // Content for the reconnecting state. The sibling divs with classes failed and rejected
        // hold the content for the other two states.
        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "show");
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "alert alert-danger fill-parent");
        builder.AddAttribute(22, "role", "alert");
        builder.OpenElement(23, "h4");
        builder.AddContent(24, (string)L["Connection with the server has been lost."]);
        builder.CloseElement();
        builder.AddMarkupContent(25, "\n            ");
        builder.OpenElement(26, "p");
        builder.AddContent(27, (string)L["Client is attempting to reconnect..."]);
        builder.CloseElement();
        builder.AddMarkupContent(28, "\n            <span class=\"spinner-border spinner-border-sm\" role=\"status\"></span>\n            <hr>");
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(29, "\n\n    ");
        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "failed");
        builder.OpenElement(32, "div");
        builder.AddAttribute(33, "class", "alert alert-danger fill-parent");
        builder.AddAttribute(34, "role", "alert");
        builder.OpenElement(35, "h4");
        builder.AddContent(36, (string)L["Reconnection failed."]);
        builder.CloseElement();
        builder.AddMarkupContent(37, "\n            ");
        builder.OpenElement(38, "p");
        builder.AddContent(39, (string)L["Personal Print Manager's User Service Appears To Be Having Issues."]);
        builder.CloseElement();
        builder.AddMarkupContent(40, "\n            ");
        builder.OpenElement(41, "p");
        builder.AddContent(42, (string)L["Please contact your system administrator for assistance."]);
        builder.CloseElement();
        builder.AddMarkupContent(43, "\n            <hr>\n\n            ");
        // Static markup that is not localized. The onclick handler calls a global restartService
        // script function, which is expected to toggle the spinner and the result spans by these
        // ids.
        builder.AddMarkupContent(44, "<button id=\"restart-button\" type=\"button\" class=\"btn btn-light\" onclick=\"restartService()\"><span id=\"restart-spinner\" class=\"spinner-border spinner-border-sm\" style=\"display: none;\" role=\"status\"></span>\n                <span id=\"restart-label\">Restart</span></button>\n            ");
        // Both result messages render with display none, so only client script can make them
        // visible.
        builder.OpenElement(45, "span");
        builder.AddAttribute(46, "id", "restart-message-success");
        builder.AddAttribute(47, "style", "display: none;");
        builder.AddContent(48, (string)L["Service restarted successfully."]);
        builder.CloseElement();
        builder.AddMarkupContent(49, "\n            ");
        builder.OpenElement(50, "span");
        builder.AddAttribute(51, "id", "restart-message-error");
        builder.AddAttribute(52, "style", "display: none;");
        builder.AddContent(53, (string)L["Unable to restart service."]);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(54, "\n\n    ");
        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "rejected");
        builder.OpenElement(57, "div");
        builder.AddAttribute(58, "class", "alert alert-danger fill-parent");
        builder.AddAttribute(59, "role", "alert");
        builder.OpenElement(60, "h4");
        builder.AddContent(61, (string)L["Connection rejected."]);
        builder.CloseElement();
        builder.AddMarkupContent(62, "\n            ");
        builder.OpenElement(63, "p");
        builder.AddContent(64, (string)L["Personal Print Manager's User Service Appears To Be Having Issues."]);
        builder.CloseElement();
        builder.AddMarkupContent(65, "\n            ");
        builder.OpenElement(66, "p");
        builder.AddContent(67, (string)L["Please contact your system administrator for assistance."]);
        builder.CloseElement();
        builder.AddMarkupContent(68, "\n            <hr>");
        builder.CloseElement();
        builder.CloseElement();

        // Closes the components-reconnect-modal div opened above.
        builder.CloseElement();
    }

    private void BuildAuthenticationState(RenderTreeBuilder builder)
    {
        // Supplies the authentication-state cascade that AuthorizeRouteView depends on, so it has
        // to wrap the Router.
        builder.OpenComponent<CascadingAuthenticationState>(4);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildRouter);
        builder.CloseComponent();
    }

    private void BuildRouter(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Router>(6);
        // Routable pages are discovered in the assembly that contains Program.
        builder.AddComponentParameter(7, "AppAssembly", typeof(Program).Assembly);
        // For a matched route, AuthorizeRouteView applies the page's authorization rules and then
        // renders it inside MainLayout, unless the page declares its own layout.
        builder.AddAttribute(8, "Found", (RenderFragment<Microsoft.AspNetCore.Components.RouteData>)(routeData => viewBuilder =>
        {
            viewBuilder.OpenComponent<AuthorizeRouteView>(9);
            viewBuilder.AddComponentParameter(10, "RouteData", routeData);
            viewBuilder.AddComponentParameter(11, "DefaultLayout", typeof(MainLayout));
            viewBuilder.CloseComponent();
        }));
        // Unmatched URLs render NotFoundView directly, with no layout and no authorization check.
        builder.AddAttribute(12, "NotFound", (RenderFragment)(notFoundBuilder =>
        {
            notFoundBuilder.OpenComponent<NotFoundView>(13);
            notFoundBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
