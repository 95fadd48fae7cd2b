/*
 * Renders one row of an app-integration list from the Settings parameter: an icon, the app name, a
 * short type label, a localized Enabled/Disabled badge and a single action button. The row does no
 * work itself. Clicking the button hands the Settings object to the parent through OnRevoke when
 * the user is registered, or through OnRegister when not. Everything shown is read from
 * Settings.App and Settings.User on each render, so the parent changes the row by passing new or
 * changed settings and re-rendering.
 */
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.AppIntegrations;

public class AppIntegrationRow : ComponentBase
{
    [Inject]
    IStringLocalizer<Localization> L { get; set; } = default!;

    [Parameter]
    public AppIntegrationUserSettings Settings { get; set; } = default!;

    [Parameter]
    public EventCallback<AppIntegrationUserSettings> OnRegister { get; set; }

    [Parameter]
    public EventCallback<AppIntegrationUserSettings> OnEdit { get; set; }

    [Parameter]
    public EventCallback<AppIntegrationUserSettings> OnRevoke { get; set; }

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no Settings the row renders nothing, which also keeps the Settings.App and
        // Settings.User reads below from running.
        if (Settings == null)
        {
            return;
        }

        // Sequence numbers are fixed literals that Blazor uses to match elements between renders.
        // Each must stay unique and unchanged within this method, which is why the two button
        // branches use separate ranges (26–32 and 33–39).
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row flex-grow-0 flex-shrink-0 w-100 my-1 p-2 surface-3 overflow-hidden feature-item");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-column flex-shrink-0 align-self-center border rounded bg-light my-1 ml-1 align-items-center");
        builder.OpenElement(4, "i");
        builder.AddAttribute(5, "class", "app-icon " + GetAppIcon() + " m-1");
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(6, "\n\n        ");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "flex-column d-flex flex-grow-1 flex-shrink-1 mx-3 justify-content-center user-select-none");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "font-weight-bold mb-1");
        builder.OpenElement(11, "span");
        builder.AddContent(12, Settings.App.AppName);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(13, "\n            ");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class");
        builder.OpenElement(16, "span");
        builder.AddAttribute(17, "class", "pr-2 mr-2 font-weight-bold text-secondary border-right");
        builder.AddContent(18, GetFriendlyAppName());
        builder.CloseElement();
        builder.AddMarkupContent(19, "\n                ");
        builder.OpenElement(20, "span");
        // Badge colour and text follow the same flag: registered gives the success badge with
        // Enabled, otherwise the danger badge with Disabled. Only the text goes through the
        // localizer; the class names do not.
        builder.AddAttribute(21, "class", "badge badge-" + (Settings.User.IsRegistered ? "success" : "danger"));
        builder.AddContent(22, L[Settings.User.IsRegistered ? "Enabled" : "Disabled"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(23, "\n        ");

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "d-flex flex-row flex-wrap flex-grow-0 flex-shrink-1 mr-1 align-items-center justify-content-end");
        // Exactly one button is rendered, chosen by IsRegistered, so the row never offers both
        // actions at once.
        if (Settings.User.IsRegistered)
        {
            builder.OpenElement(26, "button");
            builder.AddAttribute(27, "type", "button");
            builder.AddAttribute(28, "class", "btn btn-danger clickable ml-2 my-1");
            builder.AddAttribute(29, "title", L["Revoke registration"].Value);
            // The lambda reads Settings when the button is clicked and passes it to the parent's
            // callback; the mouse event arguments are not forwarded.
            builder.AddAttribute(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRevoke.InvokeAsync(Settings)));
            builder.OpenElement(31, "text");
            builder.AddContent(32, L["Disable"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(33, "button");
            builder.AddAttribute(34, "type", "button");
            builder.AddAttribute(35, "class", "btn btn-primary clickable");
            builder.AddAttribute(36, "title", L["Register with this app"].Value);
            builder.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnRegister.InvokeAsync(Settings)));
            builder.OpenElement(38, "text");
            builder.AddContent(39, L["Enable"].Value);
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.CloseElement();
    }

    #endregion

    #region Handlers

    private string GetFriendlyAppName()
    {
        // Any AppType other than Unknown or Azure shows "Unsupported"; these strings are not
        // localized.
        var result = Settings.App.AppType switch
        {
            AppIntegrationType.Unknown => "Unknown",
            AppIntegrationType.Azure => "Microsoft",
            _ => "Unsupported",
        };
        return result;
    }

    /// <summary>
    /// Returns the same icon class for every app type, so all rows show one icon.
    /// </summary>
    private string GetAppIcon()
    {
        return "ppm";
    }

    #endregion
}
