/*
 * Browses print server locations by parent and fetches a floor plan for a location. Both arguments
 * are nullable, and the floor plan result may be null.
 */
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public interface IPrintServerLocationSource
    {
        Task<IEnumerable<VpsxLocation>> GetLocationsAsync(string? parent);
        Task<VpsxFloorPlan?> GetFloorPlanAsync(string? location);
    }
}
