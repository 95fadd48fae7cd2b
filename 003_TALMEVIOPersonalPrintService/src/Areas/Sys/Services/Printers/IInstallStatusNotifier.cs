using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using System.Threading.Tasks;
using Microsoft.Win32;
using System.Security.Principal;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.Gateway.API.Client;
using Microsoft.Extensions.Options;
using PPSAudit = TALMEVIO.Gateway.API.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Defines a helper service that notifies the user service of status changes relating to printer
/// installations.
/// </summary>
internal interface IInstallStatusNotifier
{
    /// <summary>
    /// Notifies the user service that an install status has changed
    /// </summary>
    /// <param name="install">The printer install</param>
    /// <param name="status">The install status</param>
    /// <returns>A task to track the completion of the operation</returns>
    Task NotifyStatusAsync(ManagedPrinterInstall install, PrinterAddStatusEvent status);

    /// <summary>
    ///     Notifies the user service that a printer install or uninstall has logged a new activity.
    /// </summary>
    /// <param name="install">The managed printer install</param>
    /// <param name="entry">The install log activity</param>
    /// <returns>A task to track the completion of the operation</returns>
    Task NotifyLogEventAsync(ManagedPrinterInstall install, PrinterInstallLogEntry entry);

    /// <summary>
    ///     Notifies the user service that an install has completed and we're now to the point
    ///     where we can inform Windows to install the queue.
    /// </summary>
    /// <param name="install">The install that has completed processing</param>
    /// <returns>A task to track the completion of the operation</returns>
    Task NotifyInstallCompleteAsync(ManagedPrinterInstall install);

    /// <summary>
    ///     Notifies the user service that an uninstall has completed and we're now to the point
    ///     where we can inform Windows to remove the queue.
    /// </summary>
    /// <param name="uninstall">The uninstall that has completed processing</param>
    /// <returns>A task to track the completion of the operation</returns>
    Task NotifyUninstallCompleteAsync(ManagedPrinterInstall uninstall);
}
