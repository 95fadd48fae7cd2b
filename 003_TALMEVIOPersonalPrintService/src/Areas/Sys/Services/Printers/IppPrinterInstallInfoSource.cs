using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.IPP;
using TALMEVIO.IPP.VPSX.DriverManagement;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using TALMEVIO.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Reads printer install information from, and downloads driver files from, the print server's
/// IPP service at the printer's VPSX IPP URL.
/// </summary>
public class IppPrinterInstallInfoSource : IPrinterInstallInfoSource
{
    private readonly IIPPClientProvider _ippClientProvider;

    public IppPrinterInstallInfoSource(IIPPClientProvider ippClientProvider)
    {
        _ippClientProvider = ippClientProvider;
    }

    public async Task<PrinterWindowsInstallInfo> GetPrinterWindowsInstallInfoAsync(string ippUrl,
                                                                                 string installType = "new",
                                                                                 CancellationToken cancellationToken = default)
    {
        var options = InstallUtils.GetWindowsInstallOptions();
        var request = new GetPrinterDriverInfoRequest(ParseUri(ippUrl))
        {
            Platform = options.Platform,
            OSMajorVersion = options.OsMajorVersion,
            OSMinorVersion = options.OsMinorVersion,
            OSProductType = options.OsProductType,
            OSProductSuite = options.OsProductSuite,
            LCID = options.Lcid,
            User = options.User,
            Host = options.Host
        };

        var response = await SendAsync(client => client.GetPrinterDriverInfo(request, cancellationToken), cancellationToken);
        var info = response.PrinterDriverInfo;
        if (info.NoDriverDefined != 0)
        {
            throw new PrinterAddException(PrinterAddErrorType.NoDriverDefined, "No driver defined for the printer and current platform");
        }

        return new PrinterWindowsInstallInfo
        {
            VpsxFixLevel = info.VpsxFixLevel,
            PrinterUrl = info.PrinterURL,
            VpsxPrinterUrl = ippUrl,
            PrinterLongName = info.PrinterLongName,
            PrinterLocation = info.PrinterLocation,
            LpdPort = info.LpdPort,
            LrsqPort = info.LrsqPort,
            IppsPort = info.IppsPort,
            PrinterType = info.PrinterType,
            PrinterHost = info.PrinterHost,
            PrinterPort = info.PrinterPort,
            IsSnmpEnabled = info.SnmpEnabled,
            SnmpCommunity = info.SnmpCommunity,
            SnmpVersion = info.SnmpVersion,
            SnmpReadUser = info.SnmpReadUser,
            SnmpAuthProtocol = info.SnmpAuthProtocol,
            SnmpAuthType = info.SnmpAuthType,
            SnmpAuthPassword = info.SnmpAuthPassword,
            SnmpPrivacyProtocol = info.SnmpPrivacyProtocol,
            SnmpPrivacyType = info.SnmpPrivacyType,
            SnmpPrivacyPassword = info.SnmpPrivacyPassword,
            SnmpContext = info.SnmpContext,
            RemoteQueue = info.RemoteQueue,
            WindowsPrinterOptions = (VpsxPrinterWindowsOptions)(uint)info.WindowsPrinterOptions,
            SslOptions = (VpsxPrinterSslOptions)(uint)info.SslOptions,
            PrinterOptions = (VpsxPrinterOptions)(uint)info.PrinterOptions,
            TcpOptions = (VpsxPrinterTcpOptions)(uint)info.TcpOptions,
            IsAutoEject = info.AutoEject,
            FormFeedSequence = info.FormFeedSequence,
            NewlineSequence = info.NewlineSequence,
            IsPjlSupported = info.PjlSupported,
            PjlOptions = (VpsxPrinterPjlOptions)(uint)info.PjlOptions,
            Separator = info.Separator,
            SeparatorName = info.SeparatorName,
            IsSeparatorOnRestart = info.SeparatorOnRestart,
            TraceOptions = (VpsxPrinterTraceOptions)(uint)info.Trace,
            ZplCommandChar = info.ZplCommandChar,
            OverlappingJobs = info.OverlappingJobs,
            TcpConnectionTimeout = info.TcpConnectionTimeout,
            TcpMissingResponseDetection = info.TcpMissingResponseDetection,
            PrinterTcpFamily = info.PrinterTcpFamily,
            QueueTime = info.QueueTime,
            RetainTime = info.RetainTime,
            SystemId = info.VpsxID,
            IsNoDriverDefined = info.NoDriverDefined != 0,
            IsNoUpdateAllowed = info.NoUpdate != 0,
            DriverName = info.DriverName,
            DriverOptionsName = info.DriverOptionsName,
            DriverIndexKey = info.DriverIndexKey,
            DriverCabFile = info.DriverCabFile,
            DriverInfFile = info.DriverInfFile,
            DriverInfVersion = info.DriverInfVersion,
            DriverOptions = (VpsxDriverOptions)(uint)info.DriverOptions,
            UploadLcid = info.UploadLCID,
            UploadLanguage = info.UploadLanguage
        };
    }

    public async Task<PrinterCupsInstallInfo> GetPrinterCupsInstallInfoAsync(string ippUrl,
                                                                           CancellationToken cancellationToken = default)
    {
        var request = new GetCupsDriverInfoRequest(ParseUri(ippUrl))
        {
            IsLinux = OperatingSystem.IsLinux(),
            IsMacOSX = OperatingSystem.IsMacOS()
        };

        var response = await SendAsync(client => client.GetCupsDriverInfo(request, cancellationToken), cancellationToken);
        var info = response.CupsDriverInfo;
        if (info.NoDriverDefined)
        {
            throw new PrinterAddException(PrinterAddErrorType.NoDriverDefined, "No driver defined for the printer and current platform");
        }

        return new PrinterCupsInstallInfo
        {
            VpsxFixLevel = info.VpsxFixLevel,
            PrinterUrl = info.PrinterURL,
            VpsxPrinterUrl = ippUrl,
            PrinterLongName = info.PrinterLongName,
            PrinterLocation = info.PrinterLocation,
            LpdPort = info.LPDPort,
            IppsPort = info.IppsPort,
            PrinterType = info.PrinterType,
            PrinterHost = info.PrinterHost,
            PrinterPort = info.PrinterPort,
            IsSnmpEnabled = info.SnmpEnabled,
            SnmpCommunity = info.SnmpCommunity,
            SnmpVersion = info.SnmpVersion,
            SnmpReadUser = info.SnmpReadUser,
            SnmpAuthProtocol = info.SnmpAuthProtocol,
            SnmpAuthType = info.SnmpAuthType,
            SnmpAuthPassword = info.SnmpAuthPassword,
            SnmpPrivacyProtocol = info.SnmpPrivacyProtocol,
            SnmpPrivacyType = info.SnmpPrivacyType,
            SnmpPrivacyPassword = info.SnmpPrivacyPassword,
            SnmpContext = info.SnmpContext,
            RemoteQueue = info.RemoteQueue,
            WindowsPrinterOptions = (VpsxPrinterWindowsOptions)(uint)info.WindowsPrinterOptions,
            SslOptions = (VpsxPrinterSslOptions)(uint)info.SslOptions,
            PrinterOptions = (VpsxPrinterOptions)(uint)info.PrinterOptions,
            TcpOptions = (VpsxPrinterTcpOptions)(uint)info.TcpOptions,
            IsPjlSupported = info.PjlSupported,
            PjlOptions = (VpsxPrinterPjlOptions)(uint)info.PjlOptions,
            ZplCommandChar = info.ZplCommandChar,
            TcpConnectionTimeout = info.TcpConnectionTimeout,
            TcpMissingResponseDetection = info.TcpMissingResponseDetection,
            PrinterTcpFamily = info.PrinterTcpFamily,
            QueueTime = info.QueueTime,
            RetainTime = info.RetainTime,
            SystemId = info.VpsxID,
            IsNoDriverDefined = info.NoDriverDefined,
            PpdFile = info.PPDFile,
            PpdHash = info.PPDFileHash
        };
    }

    /// <summary>
    /// Downloads the named driver file for this platform to the output path; returns its size.
    /// </summary>
    public async Task<long> DownloadDriverFileAsync(string ippUrl, string filename, string filetype, string outputPath)
    {
        var options = InstallUtils.GetWindowsInstallOptions();
        var request = new DownloadDriverRequest(ParseUri(ippUrl))
        {
            DriverName = filename,
            InstallPlatform = OperatingSystem.IsWindows()
                ? options.Platform
                : OperatingSystem.IsMacOS() ? GetCupsDriverInfoRequest.PlatformMacOSX : GetCupsDriverInfoRequest.PlatformLinux,
            InstallOSMajorVersion = options.OsMajorVersion,
            InstallOSMinorVersion = options.OsMinorVersion,
            InstallOSProductType = options.OsProductType,
            InstallOSProductSuite = options.OsProductSuite,
            InstallUser = options.User,
            InstallHost = options.Host,
            InstallLCID = options.Lcid
        };

        try
        {
            await using var fs = new FileStream(outputPath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true);
            await SendAsync(client => client.DownloadDriver(request, fs), default);
            return fs.Position;
        }
        catch (PrinterAddException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new PrinterAddException(PrinterAddErrorType.ServiceNotAvailable, "Failed to download driver file", ex);
        }
    }

    private static Uri ParseUri(string ippUrl)
        => Uri.TryCreate(ippUrl, UriKind.Absolute, out var uri)
            ? uri
            : throw new PrinterAddException(PrinterAddErrorType.InvalidVpsxOrNoMatchingDriver, "Invalid VPSX IPP URL");

    /// <summary>
    /// Sends the request; an unreachable server or a failed IPP status is reported as the service
    /// not being available.
    /// </summary>
    private async Task<TResponse> SendAsync<TResponse>(Func<IIPPClient, Task<TResponse>> send, CancellationToken cancellationToken)
        where TResponse : Response
    {
        TResponse response;
        try
        {
            response = await _ippClientProvider.UseIppClientAsync(send, cancellationToken);
        }
        catch (Exception ex)
        {
            throw new PrinterAddException(PrinterAddErrorType.ServiceNotAvailable, "Failed to contact the print server", ex);
        }

        if (response.StatusCode == StatusCode.ClientErrorNotFound)
        {
            throw new PrinterAddException(PrinterAddErrorType.PrinterNotFound, "No matching printer found");
        }

        try
        {
            response.ThrowIfFailed();
        }
        catch (Exception ex)
        {
            throw new PrinterAddException(PrinterAddErrorType.ServiceNotAvailable, "Print server request failed", ex);
        }

        return response;
    }
}
