using System;
using System.Globalization;
using System.Net;
using System.Runtime.Versioning;
using System.Threading.Tasks;

using TALMEVIO.Cups;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Drivers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.VPSX;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Manager for CUPS printer installation.
/// </summary>
[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
internal class CupsPrinterInstaller : IPrinterInstaller
{
    private readonly ILogger<CupsPrinterInstaller> _logger;
    private readonly IDriverRepository _driverRepository;
    private readonly IPrinterRepository _printerRepository;
    private readonly IPrinterInstallInfoSource _installInfoSource;
    private readonly ICupsInterface _cupsInterface;
    private readonly IInstallStatusNotifier _statusNotifier;
    private readonly IOptionsMonitor<SystemServiceConfig> _systemConfig;
    private readonly IOptionsMonitor<PrintingConfiguration> _printingConfig;
    private readonly TimeProvider _timeProvider;

    /// <summary>
    /// Progress reported when the install starts.
    /// </summary>
    public const double InstallingProgress = 1d;

    /// <summary>
    /// Progress reported while retrieving install information.
    /// </summary>
    public const double RetrievingInfoProgress = 5d;

    /// <summary>
    /// Progress reported once install information is retrieved.
    /// </summary>
    public const double RetrievedInfoProgress = 14d;

    /// <summary>
    /// Progress reported while checking for an existing driver.
    /// </summary>
    public const double CheckingDriverProgress = 15d;

    /// <summary>
    /// Progress reported while downloading the driver.
    /// </summary>
    public const double DownloadingDriverProgress = 25d;

    /// <summary>
    /// Progress reported once the driver is downloaded.
    /// </summary>
    public const double DownloadedDriverProgress = 49d;

    /// <summary>
    /// Progress reported while creating the local printer.
    /// </summary>
    public const double CreatingPrinterProgress = 60d;

    /// <summary>
    /// Progress reported while recording the managed printer.
    /// </summary>
    public const double RecordingPrinterProgress = 85d;

    /// <summary>
    /// Progress reported once the managed printer is recorded.
    /// </summary>
    public const double RecordedPrinterProgress = 94d;

    /// <summary>
    /// Constructor parameterized by services.
    /// </summary>
    /// <param name="logger">The logger.</param>
    /// <param name="driverRepository">The driver repository.</param>
    /// <param name="printerRepository">The printer repository.</param>
    /// <param name="installInfoSource">The source of driver and printer install information.</param>
    /// <param name="cupsInterface">The CUPS printer manager interface.</param>
    /// <param name="statusNotifier">The install status notifier.</param>
    /// <param name="systemConfig">The system configuration.</param>
    /// <param name="printingConfig">The printing configuration.</param>
    /// <param name="timeProvider">The time provider.</param>
    public CupsPrinterInstaller(
        ILogger<CupsPrinterInstaller> logger,
        IDriverRepository driverRepository,
        IPrinterRepository printerRepository,
        IPrinterInstallInfoSource installInfoSource,
        ICupsInterface cupsInterface,
        IInstallStatusNotifier statusNotifier,
        IOptionsMonitor<SystemServiceConfig> systemConfig,
        IOptionsMonitor<PrintingConfiguration> printingConfig,
        TimeProvider timeProvider)
    {
        _logger = logger;
        _driverRepository = driverRepository;
        _printerRepository = printerRepository;
        _installInfoSource = installInfoSource;
        _cupsInterface = cupsInterface;
        _statusNotifier = statusNotifier;
        _systemConfig = systemConfig;
        _printingConfig = printingConfig;
        _timeProvider = timeProvider;
    }

    /// <inheritdoc />
    public async Task<ManagedPrinterInstall> InstallPrinterAsync(ManagedPrinterInstall install)
    {
        // The URL and requestor go on every log entry for this install, including those from the
        // helper methods below.
        using var logScope = _logger
            .WithProperty("ippUrl", install.VpsxIppUrl)
            .WithProperty("requestor", install.Requestor)
            .BeginScope();

        _logger.LogInformation("Processing printer install request");

        // Add printer
        await _statusNotifier.StatusChangedAsync(
            install,
            PrinterAddStatusType.AddingPrinter,
            InstallingProgress,
            PrinterAddErrorType.None);

        // The steps run in this order and stop at the first false. Each step needs what the one
        // before it set: Printer and Driver come from the install info, the driver's LocalPath
        // comes from the driver step, and the CUPS queue is created before the printer record is
        // saved. A step that fails has already sent its own failure notice.
        if (await RetrieveInstallInfoAsync(install) &&
            await InstallDriverAsync(install) &&
            await AddCupsPrinterAsync(install) &&
            await AddManagedPrinterAsync(install))
        {
            return install;
        }
        else
        {
            // Dereference previous driver and printer objects instead
            // of potentially holding onto them during handling of a failure.
            install.Driver = null;
            install.Printer = null;

            _logger.LogError("Printer install failed");
            return install;
        }
    }

    private async Task<bool> RetrieveInstallInfoAsync(ManagedPrinterInstall install)
    {
        _logger.LogInformation("Retrieving printer / driver install details");

        // A URL that cannot be parsed into an id ends the install here, before any progress past
        // InstallingProgress is reported.
        bool creid = ManagedPrinterId.TryCreateFromVpsxUri(install.VpsxIppUrl, out ManagedPrinterId? id);

        if (!creid)
        {
            _logger.LogError("Invalid VPSX IPP URL for printer install");

            await _statusNotifier.FailedAsync(install, PrinterAddErrorType.InvalidVpsxOrNoMatchingDriver);
            return false;
        }

        // Increase progress
        await _statusNotifier.StatusChangedAsync(
            install,
            PrinterAddStatusType.AddingPrinter,
            RetrievingInfoProgress,
            PrinterAddErrorType.None);

        // id is non-null here because TryCreateFromVpsxUri returned true.
        if (await GetCupsDriverInfoAsync(install, id!))
        {
            await _statusNotifier.StatusChangedAsync(
                install,
                PrinterAddStatusType.AddingPrinter,
                RetrievedInfoProgress,
                PrinterAddErrorType.None);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the Gateway API to resolve the VPSX IPP URL and retrieve printer driver information
    /// from the API.
    /// </summary>
    /// <param name="install">The printer install object.</param>
    /// <param name="printerId">The printer id.</param>
    /// <returns>True if able to resolve the driver.</returns>
    private async Task<bool> GetCupsDriverInfoAsync(
        ManagedPrinterInstall install,
        ManagedPrinterId printerId)
    {
        // The same URL is used to look up the install info and, later, to download the driver.
        string vpsxUrl = install.VpsxIppUrl;

        try
        {
            // Request printer and driver install information from the Personal Print Gateway
            PrinterCupsInstallInfo desc = await _installInfoSource.GetPrinterCupsInstallInfoAsync(vpsxUrl);

            _logger.LogInformation("Initializing printer and driver objects based on IPP response");

            // Printer is built before Driver. A PrinterAddException thrown while building either
            // one is turned into a failure notice that uses the exception's own error type.
            install.Printer = CreatePrinter(desc, printerId);
            _logger
                .WithProperty("vpsxCommType", install.Printer.VpsxCommType)
                .WithProperty("vpsxPort", install.Printer.VpsxPort)
                .WithProperty("printerCommType", install.Printer.PrinterCommType)
                .WithProperty("printerTcpHost", install.Printer.PrinterTcpHost)
                .WithProperty("printerTcpPort", install.Printer.PrinterTcpPort)
                .WithProperty("printerTcpQueue", install.Printer.PrinterTcpQueue)
                .WithProperty("printerIsDirect", install.Printer.PrinterIsDirect)
                .WithProperty("enforcePolicy", install.Printer.EnforcePolicy)
                .WithProperty("localPrinterName", install.Printer.LocalName)
                .WithProperty("localPortName", install.Printer.LocalPortName)
                .LogInformation("Printer object created");

            install.Driver = CreateDriver(desc);
            _logger
                .WithProperty("driver", install.Driver.Id)
                .WithProperty("driverHash", install.Driver.HashValue)
                .LogInformation("Driver object created");

            // Creator is taken from the request. If the install was not started by a user,
            // Requestor may not be set, and Creator is copied as it is.
            install.Printer.Creator = install.Requestor;

            return true;
        }
        catch (PrinterAddException ex)
        {
            _logger.LogError(ex, "Failed to retrieve printer driver info");

            await _statusNotifier.FailedAsync(install, ex.ErrorType);
            return false;
        }
    }

    /// <summary>
    /// Installs the needed driver if it is not already installed.
    /// </summary>
    /// <param name="install">The printer and driver install object.</param>
    /// <returns>True if successful, false otherwise.</returns>
    private async Task<bool> InstallDriverAsync(ManagedPrinterInstall install)
    {
        await _statusNotifier.StatusChangedAsync(
            install,
            PrinterAddStatusType.AddingPrinter,
            CheckingDriverProgress,
            PrinterAddErrorType.None);

        // Driver is non-null here because RetrieveInstallInfoAsync succeeded before this method is
        // called.
        ManagedDriver driver = install.Driver!;

        string driverId = driver.Id;

        using var logScope = _logger
            .WithProperty("driver", driver.Id)
            .WithProperty("driverHash", driver.HashValue)
            .BeginScope();

        _logger.LogDebug("Checking for existing managed driver");

        ManagedDriver? existing;

        try
        {
            // An error while reading the repository is reported as RequestFailed. This ends the
            // install rather than falling back to a fresh download.
            existing = await _driverRepository.GetByIdAsync(driverId);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to check for existing managed driver");

            await _statusNotifier.FailedAsync(install, PrinterAddErrorType.RequestFailed);
            return false;
        }

        // A stored driver is reused only when both its id and its hash match. Its record replaces
        // the new one, so LocalPath and DownloadTime come from the earlier download.
        if (existing is not null && existing.HashValue == driver.HashValue)
        {
            _logger
                .WithProperty("driverPath", existing.LocalPath)
                .LogInformation("Existing managed driver found");

            install.Driver = existing;
            return true;
        }

        // A stored driver with a different hash is downloaded again. The new download replaces the
        // old record through AddOrUpdateAsync below.
        if (existing is not null)
        {
            _logger
                .WithProperty("existingDriverHash", existing.HashValue)
                .LogInformation("Existing managed driver found, but hashes do not match");
        }
        else
        {
            _logger.LogInformation("No existing managed driver found");
        }

        bool res = await DownloadDriverAsync(install);

        if (res == false)
        {
            return false;
        }

        try
        {
            // We will attempt to add managed driver record changes here, even if there's
            // an exception tracking the managed driver. This way, there is a better
            // chance of sharing the driver across installations without downloading it multiple
            // times, and we will handle tracking the driver later on.
            await _driverRepository.AddOrUpdateAsync(install.Driver);
            return true;
        }
        catch (Exception ex)
        {
            // No failure notice is sent on this path, only the log entry.
            _logger.LogError(ex, "Failed to record managed driver update");
            return true;
        }
    }

    /// <summary>
    /// Downloads the required driver.
    /// </summary>
    /// <param name="install">The printer and driver install object.</param>
    /// <returns>True if successful, false otherwise.</returns>
    private async Task<bool> DownloadDriverAsync(ManagedPrinterInstall install)
    {
        ManagedDriver driver = install.Driver!;
        string driverId = driver.Id;

        _logger.LogInformation("Downloading driver");

        await _statusNotifier.StatusChangedAsync(
            install,
            PrinterAddStatusType.DownloadingDriver,
            DownloadingDriverProgress,
            PrinterAddErrorType.None);

        // The target path comes from the driver id. A new download for the same id goes to the
        // same path.
        string driverPath = _driverRepository.GetDriverDownloadPath(driverId);

        try
        {
            // The file type "ppd" is passed to the gateway, and the returned size is only logged.
            long size = await _installInfoSource.DownloadDriverFileAsync(
                install.VpsxIppUrl,
                driverId,
                "ppd",
                driverPath
            );

            _logger
                .WithProperty("size", size)
                .LogInformation("Sucessfully downloaded driver");

            // LocalPath and DownloadTime are set only after a successful download. Until then, the
            // driver record has no local file to point to.
            driver.LocalPath = driverPath;
            driver.DownloadTime = _timeProvider.GetLocalNow();

            // Mark progress as almost done
            await _statusNotifier.StatusChangedAsync(
                install,
                PrinterAddStatusType.DriverDownloaded,
                DownloadedDriverProgress,
                PrinterAddErrorType.None);

            return true;
        }
        catch (PrinterAddException ex)
        {
            _logger.LogError(ex, "Driver download failed");

            await _statusNotifier.FailedAsync(install, ex.ErrorType);
            return false;
        }
    }

    /// <summary>
    /// Creates a managed printer from a Personal Print printer description.
    /// </summary>
    /// <param name="info">The install info.</param>
    /// <param name="id">The printer id.</param>
    /// <returns>The printer object data.</returns>
    private ManagedPrinter CreatePrinter(PrinterCupsInstallInfo info, ManagedPrinterId id)
    {
        // One timestamp is used for the last update, original install and last attempted update
        // times, so all three match on a new record.
        DateTimeOffset now = _timeProvider.GetLocalNow();
        string address = id.Bucket;

        if (!IPAddress.TryParse(address, out _))
        {
            int firstDotIndex = address.IndexOf('.');
            if (firstDotIndex != -1)
            {
                address = address[..firstDotIndex];
            }
        }

        (string commType, int vpsxPort) = InstallUtils.GetVpsxCommTypeAndPort(info);

        // printerName value used to set LocalName in CUPS output appears to need to be
        // uniquified across hosts.
        string printerName = id.PrinterName + '.' + address;

        return new ManagedPrinter()
        {
            Id = id,
            Driver = info.PpdFile,
            DriverId = info.PpdFile,
            EnforcePolicy = info.WindowsPrinterOptions.HasFlag(VpsxPrinterWindowsOptions.EnforceQueuePolicies),
            IsManaged = true,
            LastUpdateTime = now,
            OriginalUri = info.PrinterUrl,
            OriginalInstallTime = now,
            LastAttemptedUpdateTime = now,
            LocalName = printerName,
            PrinterCommType = info.PrinterType,
            PrinterIsDirect = info.WindowsPrinterOptions.HasFlag(VpsxPrinterWindowsOptions.IsDirectPrinter),
            PrinterTcpFamily = info.PrinterTcpFamily,
            PrinterTcpHost = info.PrinterHost,
            PrinterTcpPort = info.PrinterPort,
            PrinterTcpQueue = info.RemoteQueue,
            VpsxCommType = commType,
            VpsxIppUrl = info.PrinterUrl,
            VpsxLocation = info.PrinterLocation,
            VpsxPort = vpsxPort,
            VpsxPrinterLongName = info.PrinterLongName,
            VpsxPrinterName = info.PrinterUrl.SubstringAfterLast('/'),
            VpsxTcpFamily = (_printingConfig.CurrentValue ?? new PrintingConfiguration()).PrintServerAddressFamily,
            IsDirectSecureRelease = "PERSONALQ".Equals(info.PrinterType, StringComparison.OrdinalIgnoreCase) &&
                !info.WindowsPrinterOptions.HasFlag(VpsxPrinterWindowsOptions.NeedsJobControl),
            IsPeerVerificationEnabled = info.SslOptions.HasFlag(VpsxPrinterSslOptions.ValidateName),
            CheckStatusBeforePrinting = !info.PrinterOptions.HasFlag(VpsxPrinterOptions.NoStatusUpdate),
            IsSnmpEnabled = info.IsSnmpEnabled,
            SnmpConfig = InstallUtils.GetSnmpConfig(info),
            LocalPortName = (_systemConfig.CurrentValue ?? new SystemServiceConfig()).GetIppUri(id)
        };
    }

    /// <summary>
    /// Creates a Personal Print driver description from the specified printer.
    /// </summary>
    /// <param name="info">The install info.</param>
    /// <returns>The driver object data.</returns>
    private static ManagedDriver CreateDriver(PrinterCupsInstallInfo info)
    {
        return new ManagedDriver()
        {
            Name = info.PpdFile,
            HashValue = info.PpdHash.ToString(CultureInfo.InvariantCulture)
        };
    }

    /// <summary>
    /// Adds a printer queue for the specified managed printer using CUPS.
    /// </summary>
    /// <param name="install">The printer install object.</param>
    /// <returns>True if successful.</returns>
    private async Task<bool> AddCupsPrinterAsync(ManagedPrinterInstall install)
    {
        ManagedPrinter p = install.Printer!;
        ManagedDriver d = install.Driver!;

        using var logScope = _logger
            .WithProperty("localPrinterName", p.LocalName)
            .WithProperty("localPortName", p.LocalPortName)
            .WithProperty("vpsxPrinterLongName", p.VpsxPrinterLongName)
            .WithProperty("vpsxLocation", p.VpsxLocation)
            .WithProperty("driverPath", d.LocalPath)
            .BeginScope();

        _logger.LogInformation("Creating local printer");

        try
        {
            await _statusNotifier.StatusChangedAsync(
                install,
                PrinterAddStatusType.CreatingPrinterObject,
                CreatingPrinterProgress,
                PrinterAddErrorType.None);

            // The queue is created or modified under LocalName, using LocalPortName as its device
            // URI. The PPD at the driver's LocalPath is passed in, along with the two fixed flag
            // values.
            await _cupsInterface.AddOrModifyDestinationAsync(
                p.LocalName,
                p.LocalPortName,
                null,
                null,
                p.VpsxPrinterName,
                p.VpsxLocation,
                d.LocalPath,
                true,
                false);

            _logger.LogInformation("Local printer created");

            // Completion is reported as soon as the CUPS queue exists, before the printer record
            // is saved. If saving then fails, a failure notice follows the completion notice.
            await _statusNotifier.NotifyInstallCompleteAsync(install);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Local printer creation failed");

            // Any error from CUPS is reported as SystemApiError, whatever its cause.
            await _statusNotifier.FailedAsync(install, PrinterAddErrorType.SystemApiError);

            return false;
        }
    }

    /// <summary>
    /// Saves the specified managed printer to a record.
    /// </summary>
    /// <param name="install">The install object.</param>
    /// <returns>True if successful.</returns>
    private async Task<bool> AddManagedPrinterAsync(ManagedPrinterInstall install)
    {
        using var logScope = _logger
            .WithProperty("printer", install.Printer!.Id.ToString())
            .BeginScope();

        _logger.LogInformation("Saving managed printer");

        try
        {
            await _statusNotifier.StatusChangedAsync(
                install,
                PrinterAddStatusType.LoggingPrinterAdd,
                RecordingPrinterProgress,
                PrinterAddErrorType.None);

            // If the record is not saved, the CUPS queue created in the previous step stays in
            // place.
            await _printerRepository.AddOrUpdateAsync(install.Printer!);

            await _statusNotifier.StatusChangedAsync(
                install,
                PrinterAddStatusType.LoggingPrinterAdd,
                RecordedPrinterProgress,
                PrinterAddErrorType.None);

            _logger.LogInformation("Managed printer saved");
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to save managed printer");

            await _statusNotifier.FailedAsync(install, PrinterAddErrorType.RequestFailed);

            return false;
        }
    }
}
