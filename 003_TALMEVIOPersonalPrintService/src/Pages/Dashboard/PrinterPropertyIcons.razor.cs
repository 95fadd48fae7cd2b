/*
 * Renders a row of icons showing which features a printer supports, each with a "supported" or
 * "unsupported" class taken from a flag on Printer and a localized title. On initialization it
 * loads the custom printer property definitions from the injected source into UserProperties.
 * While that load is pending, IsLoading keeps the custom icons out of the render; once it
 * finishes, each active definition adds one icon. A failed load is logged and leaves the list
 * empty, so only the fixed icons appear.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public class PrinterPropertyIcons : ComponentBase
{
    [Parameter]
    public VpsxPrinter Printer { get; set; } = new();
    [Inject]
    private ILogger<PrinterPropertyIcons> Logger { get; set; }
    [Inject]
    private IStringLocalizer<Localization> L { get; set; }
    [Inject]
    private ICustomPrinterPropertiesSource UserPropertiesSource { get; set; } 
    private List<PrintServerCustomPrinterProperty> UserProperties { get; } = new();
    /// <summary>
    /// Starts true because the first render can happen while OnInitializedAsync is still awaiting,
    /// and that render must skip the custom icons.
    /// </summary>
    private bool IsLoading { get; set; } = true;
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "i");
        __builder.AddAttribute(1, "class", "item-icon color " + GetSupportClass(Printer.IsColor) + " mx-1");
        __builder.AddAttribute(2, "title", L["Color support"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(3, "\n");
        __builder.OpenElement(4, "i");
        __builder.AddAttribute(5, "class", "item-icon duplex " + GetSupportClass(Printer.IsDuplex) + " mx-1");
        __builder.AddAttribute(6, "title", L["Duplex support"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(7, "\n");
        __builder.OpenElement(8, "i");
        __builder.AddAttribute(9, "class", "item-icon staple " + GetSupportClass(Printer.IsStaple) + " mx-1");
        __builder.AddAttribute(10, "title", L["Staple support"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(11, "\n");
        __builder.OpenElement(12, "i");
        __builder.AddAttribute(13, "class", "item-icon secure " + GetSupportClass(Printer.IsPullPrint) + " mx-1");
        __builder.AddAttribute(14, "title", L["Secure Print support"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(15, "\n");
        __builder.OpenElement(16, "i");
        __builder.AddAttribute(17, "class", "item-icon personalq " + GetSupportClass(Printer.IsPersonalQ) + " mx-1");
        __builder.AddAttribute(18, "title", L["Secure Print Queue"]);
        __builder.CloseElement();
        __builder.AddMarkupContent(19, "\n");
        __builder.OpenElement(20, "i");
        __builder.AddAttribute(21, "class", "item-icon mobile " + GetSupportClass(Printer.IsMobilePrint) + " mx-1");
        __builder.AddAttribute(22, "title", L["Mobile Print support"]);
        __builder.CloseElement();
        // Custom Printer Properties section (only shown if there are active custom properties)
        if (!IsLoading)
        {
            // The loop works by index because position links a definition to a printer flag: index
            // 0 checks Printer.IsUserProp(1) and index 2 checks IsUserProp(3). Inactive entries
            // are skipped but still use up their number.
            for (var i = 0; i < UserProperties.Count; i++)
            {
                if (UserProperties[i].IsActive)
                {
                    // Every custom icon reuses sequence numbers 23 to 26, since they mark a fixed
                    // place in the markup rather than a count.
                    __builder.OpenElement(23, "i");
                    __builder.AddAttribute(24, "class", "item-icon userprop " + GetSupportClass(Printer.IsUserProp(i + 1)));
                    // Each property supplies its own image through an inline style. The class
                    // string carries no "mx-1", unlike the fixed icons.
                    __builder.AddAttribute(25, "style", $"background-image: url('{UserProperties[i].GetIconUriOrDefault()}')");
                    __builder.AddAttribute(26, "title", UserProperties[i].GetLocalizedString());
                    __builder.CloseElement();
                }
            }
        }
    }
    protected override async Task OnInitializedAsync()
    {
        // Clearing first means the list holds only this load's result.
        UserProperties.Clear();
        try
        {
            UserProperties.AddRange(await UserPropertiesSource.GetUserPropertiesAsync());
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to retrieve custom printer properties for printer property display");
        }
        // This runs after the try/catch, so loading ends whether or not the fetch succeeded, and
        // the next render includes the custom icons.
        IsLoading = false;
    }

    /// <summary>
    /// For example, when IsDuplex is true, the duplex icon's class becomes "item-icon duplex
    /// supported mx-1".
    /// </summary>
    private static string GetSupportClass(bool supported)
    {
        return supported ? "supported" : "unsupported";
    }
}
