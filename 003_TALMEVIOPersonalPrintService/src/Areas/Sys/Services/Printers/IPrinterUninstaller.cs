using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using Microsoft.Extensions.Options;
using System.Linq;
using Microsoft.Win32;
using TALMEVIO.Migration.WebApi.Models.Deployment;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers
{
    /// <summary>
    /// Defines an uninstaller that removes a printing system's printer
    /// </summary>
    public interface IPrinterUninstaller
    {
        /// <summary>
        /// Uninstalls the queue defined by the install given
        /// </summary>
        /// <param name="uninstall">The queue to uninstall</param>
        /// <param name="removeLocal">
        /// Whether to remove the printer from tracking (by default yes; if updating it's a rename and we
        /// don't want to remove the printer from tracking
        /// </param>
        /// <returns>The uninstalled</returns>
        Task<ManagedPrinterInstall> UninstallPrinterAsync(ManagedPrinterInstall uninstall, bool removeLocal = true);

        /// <summary>
        /// Removes a locally installed printer described by the change and returns the resulting
        /// change.
        /// </summary>
        Task<LocalPrinterChange> UninstallLocalPrinterAsync(LocalPrinterChange printerChange);

    }
}
