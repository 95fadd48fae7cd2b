/*
 * Deletes a CUPS destination by the local printer's full name, logs it, and raises PrinterDeleted.
 * It then asks the system service to clean up the install, keyed by the VPSX IPP URL and the
 * current user name.
 */
using System.Runtime.Versioning;
using TALMEVIO.Cups;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.PrinterManagement;

[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
public class CupsPrinterDeleter : ILocalPrinterDeleter
{
    public event EventHandler<PrinterDeletedEvent>? PrinterDeleted;

    private readonly ICupsInterface _cupsInterface;
    private readonly ISystemServiceIpc _systemServiceIpc;
    private readonly ILogger<CupsPrinterDeleter> _logger;

    public CupsPrinterDeleter(ICupsInterface cupsInterface, ISystemServiceIpc systemServiceIpc, ILogger<CupsPrinterDeleter> logger)
    {
        _cupsInterface = cupsInterface;
        _systemServiceIpc = systemServiceIpc;
        _logger = logger;
    }

    /// <summary>
    /// Returns true whenever every step completes; a failure in the CUPS delete or the cleanup call
    /// throws out of the method instead of returning false.
    /// </summary>
    public async Task<bool> DeletePrinterAsync(LocalVpsxPrinter printer)
    {
        await _cupsInterface.DeleteDestinationAsync(printer.LocalPrinter.FullName);
        _logger.WithProperty("printer", printer).LogInformation("Printer deleted.");
        PrinterDeleted?.Invoke(this, new PrinterDeletedEvent
        {
            PrinterName = printer.LocalPrinter.FullName
        });
        // Cleanup runs only after the local destination is gone and listeners have been told, so a
        // failing cleanup still leaves the printer deleted and the event raised.
        await _systemServiceIpc.CleanupPrinterAsync(new ManagedPrinterInstall
        {
            VpsxIppUrl = printer.VpsxPrinter.IppUrl,
            Requestor = Environment.UserName
        });
        return true;
    }
}
