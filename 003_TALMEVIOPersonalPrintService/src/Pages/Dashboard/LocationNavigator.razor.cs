/*
 * Blazor component for stepping down a hierarchy of print-server locations. On first load and on
 * each new selection it fetches the children of Mask.Location, builds the breadcrumb path to that
 * location and marks its last entry active. It then tells the parent whether the location has no
 * children. LocationSelectedAsync writes the choice into the shared Mask before reloading, and
 * clicks are ignored while a load runs.
 */
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.PersonalPrint.Service.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public partial class LocationNavigator : ComponentBase
{
    [Parameter]
    public VpsxPrinterPagingMask Mask { get; set; }
    /// <summary>
    /// Breadcrumb path from the root down to Mask.Location.
    /// </summary>
    private VpsxLocationVM[] SelectedLocations { get; set; } = [];
    private VpsxLocationVM[] AvailableLocations { get; set; } = [];
    private bool IsLoading { get; set; }
    /// <summary>
    /// True when the current location returned no children, meaning it is a leaf.
    /// </summary>
    private bool AtEndpoint { get; set; }
    [Parameter]
    public EventCallback<VpsxPrinterPagingMask> OnMaskChanged { get; set; }
    [Parameter]
    public EventCallback<bool> OnLocationChanged { get; set; }

    [Inject]
    private IPrintServerLocationSource LocationSource { get; set; } = default!;
    [Inject]
    private IStringLocalizer<Localization> L { get; set; } = default!;
    [Inject]
    private ILogger<LocationNavigator> Logger { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        await LoadLocationsAsync();
    }

    public async Task LocationSelectedAsync(string location)
    {
        if (IsLoading)
        {
            return;
        }

        // Picking the current location again skips both the mask event and the reload.
        if (Mask.Location == location)
        {
            return;
        }

        Mask.Location = location;
        
        // Mask is already updated, so the parent notification and the reload both see the new
        // location.
        await Task.WhenAll(
            OnMaskChanged.InvokeAsync(Mask),
            LoadLocationsAsync());
    }

    private async Task LoadLocationsAsync()
    {
        var previousLocations = AvailableLocations;
        // Cleared before the await, so a render during the fetch shows no stale children.
        AvailableLocations = [];

        IsLoading = true;
        try
        {
            AvailableLocations = await LocationSource.GetLocationsAsync(Mask.Location).ToWrapperArrayAsync<VpsxLocationVM, VpsxLocation>();
            // The flag passed here is whether any children came back.
            var lastLocation = new VpsxLocation(Mask.Location, AvailableLocations.Length > 0);
            var selectedLocations = lastLocation.GetLocationsInPath().ToWrapperArray<VpsxLocationVM, VpsxLocation>();

            if (selectedLocations.Length > 0)
            {
                selectedLocations.Last().Classes = "active";
            }

            SelectedLocations = selectedLocations;
            // For example, zero children sets this to true and the parent receives true.
            AtEndpoint = AvailableLocations.Length == 0;
            await OnLocationChanged.InvokeAsync(AtEndpoint);
        }
        catch (Exception ex)
        {
            // On failure the error is logged, the previous children are restored, the parent is
            // not notified and the previous path stays shown; finally still clears IsLoading.
            Logger.LogError(ex, "Failed to load locations for {Location}", Mask.Location);
            AvailableLocations = previousLocations;
            return;
        }
        finally
        {
            IsLoading = false;
        }
    }

    /// <summary>
    /// Wrapper that carries display state such as the Classes value set above.
    /// </summary>
    private class VpsxLocationVM : ModelWrapper<VpsxLocation> {}
}
