/*
 * Looks up print server printers by IPP URL, checks whether a URL is a PersonalQ, and reads paged
 * printer lists through a VpsxPrinterPagingMask.
 */
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Services.Validators;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Xml.Serialization;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public interface IPrintServerPrinterSource
    {
        /// <summary>
        /// The nullable result allows for a URL with no matching printer.
        /// </summary>
        Task<VpsxPrinter?> GetPrinterAsync(string ippurl);
        Task<bool> IsPersonalQAsync(string ippurl);
        /// <summary>
        /// The page result is nullable as well.
        /// </summary>
        Task<VpsxPrinterPage?> GetPrinterPageAsync(VpsxPrinterPagingMask mask);
    }
}
