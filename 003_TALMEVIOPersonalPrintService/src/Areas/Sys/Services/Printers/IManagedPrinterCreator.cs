using System.Security.Principal;
using System.Threading;
using System.Security;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using Microsoft.Extensions.Options;
using System.Runtime.ExceptionServices;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using System.Reflection.Emit;
using System.Security;
using System.Threading.Tasks;
using System.Threading;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers
{
    /// <summary>
    /// Defines a service that coordinates and creates a new managed printer
    /// based on the given ipp url and queue name
    /// </summary>
    public interface IManagedPrinterCreator
    {
        /// <summary>
        /// Retrieves info from server, downloads driver, copies .printerExport file if cups,
        /// gets license if windows, installs printer
        /// </summary>
        /// <param name="ippUrl">The printer ipp url</param>
        /// <param name="localPrinterName">The local queue name to display</param>
        /// <param name="pullSvcPort">The pull service port </param>
        /// <param name="installType">The install type, e.g., new or sp</param>
        /// <returns>Whether the printer was successfully created</returns>
        Task<CreateManagedPrinterResult> CreateManagedPrinter(string ippUrl,
                                                              string localPrinterName,
                                                              int? pullSvcPort = default,
                                                              string installType = "new",
                                                              CancellationToken cancellationToken = default);
    }
}
