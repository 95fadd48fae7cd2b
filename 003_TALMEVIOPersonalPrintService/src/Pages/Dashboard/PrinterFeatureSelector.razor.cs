/*
 * Lets a user toggle printer feature filters on a shared paging mask and reports each change to
 * the parent component. On initialization it loads the user's custom printer properties from an
 * injected source; a failure is logged and leaves that list empty. Each change handler converts
 * the event value to a boolean, writes it into the matching Mask flag, and then raises
 * OnMaskChanged with that same Mask instance, so the parent receives the mutated object itself.
 */
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;

using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public partial class PrinterFeatureSelector
{
    [Parameter] public VpsxPrinterPagingMask Mask { get; set; } = default!;

    [Parameter] public EventCallback<VpsxPrinterPagingMask> OnMaskChanged { get; set; }

    [Inject] private ILogger<PrinterFeatureSelector> Logger { get; init; } = default!;

    [Inject] private ICustomPrinterPropertiesSource CustomPrinterPropertiesSource { get; init; } = default!;

    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// Filled in OnInitializedAsync; stays empty if loading the properties throws.
    /// </summary>
    private List<PrintServerCustomPrinterProperty> UserProperties { get; } = [];

    /// <summary>
    /// Starts true so the view can show a loading state until initialization finishes.
    /// </summary>
    private bool IsLoading { get; set; } = true;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Clearing before adding keeps the list to a single copy of the fetched properties.
            UserProperties.Clear();

            UserProperties.AddRange(await CustomPrinterPropertiesSource.GetUserPropertiesAsync());
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to retrieve custom printer properties for printer feature selector");
        }

        // Placed after the try/catch so loading ends on both success and failure.
        IsLoading = false;
    }

    private async Task OnColorChangedAsync(ChangeEventArgs e)
    {
        // Mask is changed in place, and the callback below passes the same reference on.
        Mask.Color = Convert.ToBoolean(e.Value!);

        await OnMaskChanged.InvokeAsync(Mask);
    }

    private async Task OnDuplexChangedAsync(ChangeEventArgs e)
    {
        Mask.Duplex = Convert.ToBoolean(e.Value!);

        await OnMaskChanged.InvokeAsync(Mask);
    }

    private async Task OnStapleChangedAsync(ChangeEventArgs e)
    {
        Mask.Staple = Convert.ToBoolean(e.Value!);

        await OnMaskChanged.InvokeAsync(Mask);
    }

    private async Task OnSecureReleaseChangedAsync(ChangeEventArgs e)
    {
        Mask.SecureRelease = Convert.ToBoolean(e.Value!);

        await OnMaskChanged.InvokeAsync(Mask);
    }

    private async Task OnPersonalQChangedAsync(ChangeEventArgs e)
    {
        Mask.PersonalQ = Convert.ToBoolean(e.Value!);

        await OnMaskChanged.InvokeAsync(Mask);
    }

    private async Task OnMobilePrintChangedAsync(ChangeEventArgs e)
    {
        Mask.MobilePrint = Convert.ToBoolean(e.Value!);

        await OnMaskChanged.InvokeAsync(Mask);
    }

    /// <summary>
    /// Maps the zero-based index i to a one-based flag: i = 0 sets UserProp01, and i = 8 sets
    /// UserProp09.
    /// </summary>
    private async Task OnUserPropertyChangedAsync(ChangeEventArgs e, int i)
    {
        // An index outside 0 to 8 matches no case, so no flag changes, but OnMaskChanged still
        // fires.
        switch (i)
        {
            case 0:
                Mask.UserProp01 = Convert.ToBoolean(e.Value!);
                break;
            case 1:
                Mask.UserProp02 = Convert.ToBoolean(e.Value!);
                break;
            case 2:
                Mask.UserProp03 = Convert.ToBoolean(e.Value!);
                break;
            case 3:
                Mask.UserProp04 = Convert.ToBoolean(e.Value!);
                break;
            case 4:
                Mask.UserProp05 = Convert.ToBoolean(e.Value!);
                break;
            case 5:
                Mask.UserProp06 = Convert.ToBoolean(e.Value!);
                break;
            case 6:
                Mask.UserProp07 = Convert.ToBoolean(e.Value!);
                break;
            case 7:
                Mask.UserProp08 = Convert.ToBoolean(e.Value!);
                break;
            case 8:
                Mask.UserProp09 = Convert.ToBoolean(e.Value!);
                break;
        }

        await OnMaskChanged.InvokeAsync(Mask);
    }
}
