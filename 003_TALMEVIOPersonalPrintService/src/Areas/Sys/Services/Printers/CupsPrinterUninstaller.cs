using System.Runtime.Versioning;
using System.Threading.Tasks;

using TALMEVIO.Cups;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;

using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Printer Deletion manager for CUPS-based systems.
/// </summary>
[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
internal class CupsPrinterUninstaller : AbstractPrinterUninstaller
{
    private readonly ICupsInterface _cups;

    /// <summary>
    /// Printer uninstaller constructor.
    /// </summary>
    /// <param name="logger">The logger.</param>
    /// <param name="printerRepository">The printer repository.</param>
    /// <param name="statusNotifier">The printer status notifier.</param>
    /// <param name="cups">The CUPS interface.</param>
    public CupsPrinterUninstaller(
        ILogger<CupsPrinterUninstaller> logger,
        IPrinterRepository printerRepository,
        IInstallStatusNotifier statusNotifier,
        ICupsInterface cups)
        : base(logger, printerRepository, statusNotifier)
    {
        _cups = cups;
    }

    /// <inheritdoc />
    protected override async Task PerformDeletionAsync(string localPrinterName)
    {
        // The queue is removed by its local name alone, with no further options.
        await _cups.DeleteDestinationAsync(localPrinterName, null);
    }

    /// <inheritdoc />
    protected override async Task<bool> PerformDeletionAsync(ManagedPrinterInstall uninstall)
    {
        // Printer must already be set on the uninstall. The deletion always reports success, and
        // any error from CUPS is passed up to the caller.
        await PerformDeletionAsync(uninstall.Printer!.LocalName);

        return true;
    }

    /// <inheritdoc />
    protected override bool PerformCleanup(ManagedPrinterInstall uninstall)
    {
        // No need for cleanup at this time
        return true;
    }
}
