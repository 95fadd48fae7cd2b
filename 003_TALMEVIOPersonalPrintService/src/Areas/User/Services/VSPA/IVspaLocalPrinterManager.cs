/*
 * Lists local printers and managed VSPA printer mappings, installs or removes a local printer, and
 * finds a managed printer's URL by local name.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;
using Microsoft.Extensions.Logging;
using Serilog;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;

public interface IVspaLocalPrinterManager
{
    Task<IEnumerable<LocalPrinter>> GetLocalPrintersAsync();
    Task<IEnumerable<LocalVpsxPrinterMapping>> GetManagedPrintersAsync();

    Task<PrinterOperationResult> InstallLocalPrinterAsync(VspaMappedPrinter prtr);
    Task<PrinterOperationResult> RemoveLocalPrinterAsync(string printer, string url);

    /// <summary>
    /// The mappings are passed in, so callers can reuse a result of GetManagedPrintersAsync instead
    /// of fetching again.
    /// </summary>
    Task<string> GetManagedPrinterUrlAsync(IEnumerable<LocalVpsxPrinterMapping> printers, string localName);
}
