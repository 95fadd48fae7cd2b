using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers
{
    /// <summary>
    /// Defines an installer that adds a printing system's printer
    /// </summary>
    public interface IPrinterInstaller
    {
        /// <summary>
        /// Installs the queue defined by the install given
        /// </summary>
        /// <param name="install">The queue to install</param>
        /// <returns>The installn</returns>
        Task<ManagedPrinterInstall> InstallPrinterAsync(ManagedPrinterInstall install);

    }
}
