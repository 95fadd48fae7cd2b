/*
 * Manages VSPA-mapped printers for a VspaSession: it lists them, adds one by URL, removes one by
 * name and sets a default. Every call takes an optional cancellation token.
 */
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.Extensions.Options;
using System.Threading;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA
{
    public interface IVspaPrinterSource
    {
        /// <summary>
        /// forceRefresh defaults to false.
        /// </summary>
        Task<IEnumerable<VspaMappedPrinter>> GetVspaPrintersAsync(VspaSession session, bool forceRefresh = false, CancellationToken cancellationToken = default);
        Task AddPrinterAsync(VspaSession session, string url, bool isDefault = false, CancellationToken cancellationToken = default);
        /// <summary>
        /// Removal is keyed by name while adding is keyed by URL, so callers need both values.
        /// </summary>
        Task RemovePrinterAsync(VspaSession session, string name, CancellationToken cancellationToken = default);
        /// <summary>
        /// roamingDefault has no default value, so every caller must choose it.
        /// </summary>
        Task SetDefaultPrinterAsync(VspaSession session, LocalVpsxPrinterMapping printer, bool roamingDefault, CancellationToken cancellationToken = default);
    }
}
