using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers
{
    /// <summary>
    /// Defines a pre-installer that creates the printer object on the PP server
    /// and performs the processes needed for downloading the showme package
    /// </summary>
    public interface IPrinterPreInstaller
    {
        /// <summary>
        /// Pre-installs the queue defined (to the extent possible) without actually
        /// starting the installation.
        /// </summary>
        /// <param name="postInstall">The queue to install</param>
        /// <returns>The installed queue</returns>
        Task<ManagedPrinterPreInstall> PreInstallPrinterAsync(ManagedPrinterPreInstall postInstall);

    }
}
