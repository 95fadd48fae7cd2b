/*
 * Asynchronously fetches the user's custom printer properties as print server model objects.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public interface ICustomPrinterPropertiesSource
    {
        Task<IEnumerable<TALMEVIO.Gateway.API.Models.PrintServer.PrintServerCustomPrinterProperty>> GetUserPropertiesAsync();
    }
}
