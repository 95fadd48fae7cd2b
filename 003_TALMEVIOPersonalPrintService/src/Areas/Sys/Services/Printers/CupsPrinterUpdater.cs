/*
 * Keeps installed CUPS printers in step with the gateway by running the full install again for
 * each printer's VPSX IPP URL, with the install marked as an administrator one. A successful
 * install counts as a successful update. When a printer's URL changes, the shared base handling
 * runs first. The old CUPS destination is then deleted under its previous local name. A failed
 * delete is logged and does not stop the URL change from going through.
 */
using System;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;

using TALMEVIO.Cups;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.Print;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// A service that checks for and handles printer configuration updates
/// on a periodic basis.
/// </summary>
[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
public class CupsPrinterUpdater : AbstractPrinterUpdater
{
    private readonly ILocalPrinterSource _localPrinterSource;
    private readonly IPrinterInstaller _installer;
    private readonly ICupsInterface _cupsInterface;

    /// <summary>
    /// Constructor parameterized as needed.
    /// </summary>
    /// <param name="printerRepository">The printer repo.</param>
    /// <param name="localPrinterSource">The local printer source.</param>
    /// <param name="installer">The printer installer.</param>
    /// <param name="cupsInterface">
    /// The cups interface, used for deleting destinations when needed.
    /// </param>
    /// <param name="logger">A logger.</param>
    /// <param name="gatewayInteraction">Gateway interaction object for recording printer refresh time.</param>
    /// <param name="sysConfig">The system configuration options.</param>
    public CupsPrinterUpdater(
        IPrinterRepository printerRepository,
        ILocalPrinterSource localPrinterSource,
        IPrinterInstaller installer,
        ICupsInterface cupsInterface,
        ILogger<CupsPrinterUpdater> logger,
        ISystemServiceGatewayInteraction gatewayInteraction,
        IOptions<SystemServiceConfig> sysConfig)
        : base(printerRepository, logger, localPrinterSource, gatewayInteraction, sysConfig)
    {
        _localPrinterSource = localPrinterSource;
        _installer = installer;
        _cupsInterface = cupsInterface;
    }

    /// <inheritdoc/>
    protected async override Task<PrinterUpdateResult> UpdatePrinterAsync(
        ManagedPrinter p,
        bool force,
        CancellationToken cancellationToken)
    {
        // Only the URL and the administrator flag are set here; the installer fills in Printer and
        // Driver from the gateway's current response, so the refresh picks up whatever
        // configuration the gateway now reports.
        ManagedPrinterInstall install = new()
        {
            VpsxIppUrl = p.VpsxIppUrl,
            IsAdministrator = true
        };

        // When it handles a failure, InstallPrinterAsync reports it through the status notifier
        // and still returns the install object instead of throwing, so the outcome is read from
        // IsSuccessful.
        install = await _installer.InstallPrinterAsync(install);

        return install.IsSuccessful ? PrinterUpdateResult.Success : PrinterUpdateResult.Failed;
    }

    /// <inheritdoc/>
    protected async override Task<ManagedPrinter> ProcessPrinterUrlChangeAsync(
        ManagedPrinter p,
        Uri expectedUri)
    {
        // The base call runs before the CUPS deletion, and its result is returned unchanged.
        ManagedPrinter result = await base.ProcessPrinterUrlChangeAsync(p, expectedUri);

        using var logScope = Logger
            .WithProperty("oldUri", p.VpsxIppUrl)
            .WithProperty("newUri", expectedUri)
            .WithProperty("localPrinterName", p.LocalName)
            .BeginScope();

        try
        {
            Logger.LogTrace("Deleting old CUPS printer definition due to printer URL change");

            // The local name is built from the printer name and the host part of the URL, so a new
            // URL can give a new name; removing the old destination keeps a stale queue from
            // staying beside the new one.
            await _cupsInterface.DeleteDestinationAsync(p.LocalName, null);

            Logger.LogInformation("Deleted old CUPS printer definition due to printer URL change");
        }
        catch (Exception ex)
        {
            // The exception is swallowed so the base result is still returned even when CUPS
            // cannot delete the old destination.
            Logger.LogError(ex, "Failed to delete old CUPS printer definition after printer URL change");
        }

        return result;
    }
}
