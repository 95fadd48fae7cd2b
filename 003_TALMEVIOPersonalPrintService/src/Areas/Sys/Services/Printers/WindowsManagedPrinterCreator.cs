/*
 * Builds a ManagedPrinter record for a VPSX printer without installing anything. It validates the
 * IPP URL into a printer id, fetches Windows install details from IPrinterInstallInfoSource, picks
 * the protocol and port, and copies those details plus current configuration into the result. The
 * pull service source is consulted only for PERSONALQ printers, to decide on direct secure release
 * and its port. A PrinterAddException becomes a failed CreateManagedPrinterResult; other
 * exceptions reach the caller.
 */
using System.Runtime.Versioning;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.VPSX;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

[SupportedOSPlatform("windows")]
public class WindowsManagedPrinterCreator: IManagedPrinterCreator
{
    private IPrinterInstallInfoSource _installInfoSource;
    private IPullSvcInfoSource _pullSvcInfoSource;
    private IOptionsMonitor<SystemServiceConfig> _serviceConfig;
    private IOptionsMonitor<PrintingConfiguration> _printingConfig;
    private ILogger<WindowsManagedPrinterCreator> _logger;
    private TimeProvider _timeProvider;
    public WindowsManagedPrinterCreator(IPrinterInstallInfoSource installInfoSource, 
        IPullSvcInfoSource pullSvcInfoSource, 
        IOptionsMonitor<SystemServiceConfig> serviceConfig,
        IOptionsMonitor<PrintingConfiguration> printingConfig,
        ILogger<WindowsManagedPrinterCreator> logger,
        TimeProvider timeProvider)
    {
        _installInfoSource = installInfoSource;
        _pullSvcInfoSource = pullSvcInfoSource;
        _serviceConfig = serviceConfig;
        _printingConfig = printingConfig;
        _logger = logger;
        _timeProvider = timeProvider;
    }

    public async Task<CreateManagedPrinterResult> CreateManagedPrinter(
        string ippUrl,
        string localPrinterName,
        int? pullSvcPort = null,
        string installType = "new",
        CancellationToken cancellationToken = default)
    {
        // An unparseable URL fails before any remote lookup or logging.
        if (!ManagedPrinterId.TryCreateFromVpsxUri(ippUrl, out var printerId))
        {
            return CreateManagedPrinterResult.Fail(Models.PrinterManagement.PrinterAddErrorType.InvalidPrinterUrlOrIEZone, "Invalid VPSX IPP URL for printer install");
        }

        _logger
            .WithProperty("ippUrl", ippUrl)
            .WithProperty("localPrinterName", localPrinterName)
            .LogInformation($"Retrieving printer / driver install details");
        try
        {
            var info = await _installInfoSource.GetPrinterWindowsInstallInfoAsync(ippUrl, installType, cancellationToken);
            
            // Read once so the update, install and attempted-update times on the record are
            // identical.
            var now = _timeProvider.GetLocalNow();

            // IPPS takes precedence over LPD when both flags are set; with neither flag the
            // protocol is plain IPP.
            var vpsxProtocol = info.WindowsPrinterOptions.HasFlag(VpsxPrinterWindowsOptions.IPPS) ? "TCPIP/IPPS" :
                info.WindowsPrinterOptions.HasFlag(VpsxPrinterWindowsOptions.LPD) ? "TCPIP/LPD" :
                "TCPIP/IPP";
            var isDSR = false;
            // Direct secure release needs a PERSONALQ printer that is not released through a
            // third-party service and a pull service reporting itself enabled; the pull service is
            // only asked when the flag is absent. When it applies, IPP is forced whatever the
            // flags selected.
            if (string.Equals("PERSONALQ", info.PrinterType, StringComparison.OrdinalIgnoreCase))
            {
                isDSR = !info.WindowsPrinterOptions.HasFlag(VpsxPrinterWindowsOptions.DirectSecureReleaseVia3rdPartyService) && await _pullSvcInfoSource.IsPullServiceEnabledAsync();
                if (isDSR)
                {
                    vpsxProtocol = "TCPIP/IPP";
                }
            }
            

            // Starts from the port of the printer URL, which plain IPP keeps; IPPS and LPD replace
            // it with the dedicated ports from the install info.
            var ippPort = new Uri(info.PrinterUrl).Port;
            if (isDSR)
            {
                // An explicit pullSvcPort argument wins over the port the pull service reports.
                ippPort = pullSvcPort ?? await _pullSvcInfoSource.GetIppPortAsync();
            }
            else
            {
                switch (vpsxProtocol)
                {
                    case "TCPIP/IPPS":
                        ippPort = info.IppsPort;
                        break;
                    case "TCPIP/LRSQ":
                        ippPort = info.LrsqPort;
                        break;
                    case "TCPIP/LPD":
                        ippPort = info.LpdPort;
                        break;
                }
            }

            var printer = new ManagedPrinter
            {
                Id         = printerId,
                Driver         = info.DriverName,
                DriverId         = info.DriverName + " <+> " + info.DriverOptionsName,
                DriverOptions  =info.DriverOptionsName,
                EnforcePolicy   = info.WindowsPrinterOptions.HasFlag(VpsxPrinterWindowsOptions.EnforceSecurityPolicy),
                IsManaged     = true,
                LastUpdateTime   = now,
                OriginalUri  = info.PrinterUrl,
                OriginalInstallTime = now,
                LastAttemptedUpdateTime  = now,
                LocalName        = localPrinterName,
                LocalPortName     = (_serviceConfig.CurrentValue ?? new SystemServiceConfig()).GetIppUri(printerId),
                PrinterCommType = info.PrinterType,
                PrinterIsDirect  = info.WindowsPrinterOptions.HasFlag(VpsxPrinterWindowsOptions.DirectInstall),
                PrinterTcpFamily   = info.PrinterTcpFamily,
                PrinterTcpHost    = info.PrinterHost,
                PrinterTcpPort   = info.PrinterPort,
                PrinterTcpQueue   = info.RemoteQueue,
                VpsxCommType     = vpsxProtocol,
                VpsxIppUrl       = info.PrinterUrl,
                VpsxLocation     = info.PrinterLocation,
                VpsxPort         = ippPort,
                VpsxPrinterLongName = info.PrinterLongName,
                VpsxPrinterName         = info.PrinterUrl.SubstringAfterLast('/').ToUpperInvariant() ,
                VpsxTcpFamily    = _printingConfig.CurrentValue?.PrintServerAddressFamily,
                IsDirectSecureRelease = isDSR,
                IsPeerVerificationEnabled   = info.SslOptions.HasFlag(VpsxPrinterSslOptions.CheckHostName),
                IsLocalDeliveryDisabled   = info.WindowsPrinterOptions.HasFlag(VpsxPrinterWindowsOptions.DisableLocalDelivery),
                CheckStatusBeforePrinting = !info.PrinterOptions.HasFlag(VpsxPrinterOptions.DisableStatusPolling),
                IsSnmpEnabled = info.IsSnmpEnabled,
                SnmpConfig = InstallUtils.GetSnmpConfig(info)
            };
            return CreateManagedPrinterResult.Success(printer);
        }
        catch (PrinterAddException err)
        {
            // Only PrinterAddException is turned into a failed result; its error type is passed
            // through unchanged.
            _logger.LogError(err, "Failed to create windows managed printer");
            return CreateManagedPrinterResult.Fail(err.ErrorType, err.Message);
        }
    }
}
