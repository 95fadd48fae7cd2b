/*
 * Serves location browsing from the gateway: child locations of a parent, and a location's floor
 * plan when one is on file.
 */
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.PrintServer;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public class GatewayLocationSource : IPrintServerLocationSource
{
    private readonly IGatewayClient _gatewayClient;

    public GatewayLocationSource(IGatewayClient gatewayClient)
    {
        _gatewayClient = gatewayClient;
    }

    public async Task<IEnumerable<VpsxLocation>> GetLocationsAsync(string? parent)
    {
        var details = await _gatewayClient.GetLocationDetailsAsync(parent);
        // Child locations are converted and materialized once, so later enumeration does not
        // repeat the conversion.
        return details.ChildLocations.Select(l => l.ToVpsxLocation()).ToList();
    }

    public async Task<VpsxFloorPlan?> GetFloorPlanAsync(string location)
    {
        var details = await _gatewayClient.GetLocationDetailsAsync(location);

        // A location with no details or no floor plan file name yields null and skips the map
        // download.
        if (string.IsNullOrEmpty(details?.FloorPlanFilename))
        {
            return null;
        }

        var data = await _gatewayClient.GetLocationMapAsync(details.FloorPlanFilename);

        return new VpsxFloorPlan(new VpsxLocation(location, false), data);
    }
}
