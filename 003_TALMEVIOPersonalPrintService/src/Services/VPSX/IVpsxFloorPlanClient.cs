/*
 * Fetches a VpsxFloorPlan for a location string that may be null. Unlike
 * IPrintServerLocationSource.GetFloorPlanAsync, its result type is not nullable.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public interface IVpsxFloorPlanClient
    {
        Task<VpsxFloorPlan> GetFloorPlanAsync(string? loc);
    }
}
