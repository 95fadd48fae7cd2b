using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.SNMP.Config;
using TALMEVIO.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Builds the request options for printer install information and reads install information.
/// </summary>
internal static class InstallUtils
{
    /// <summary>
    /// VPSX communication types a managed printer talks to the server with.
    /// </summary>
    internal const string CommTypeIpps = "IPPS";
    internal const string CommTypeLpd = "LPD";
    internal const string CommTypeLrsq = "LRSQ";

    /// <summary>
    /// Options describing this CUPS host and user.
    /// </summary>
    public static CupsPrinterInstallOptions GetCupsInstallOptions() => new()
    {
        IsMac = OperatingSystem.IsMacOS(),
        IsLinux = OperatingSystem.IsLinux(),
        Host = Environment.MachineName,
        User = PrinterInstallHelper.GetUsername()
    };

    /// <summary>
    /// Options describing this Windows host and user; the platform details default to this system.
    /// </summary>
    public static WindowsPrinterInstallOptions GetWindowsInstallOptions() => new()
    {
        Host = Environment.MachineName,
        User = PrinterInstallHelper.GetUsername()
    };

    /// <summary>
    /// Options describing this host and user for driver downloads.
    /// </summary>
    public static DriverFileDownloadOptions GetDriverFileDownloadOptions() => new()
    {
        Host = Environment.MachineName,
        User = PrinterInstallHelper.GetUsername()
    };

    /// <summary>
    /// The protocol and port the printer is reached on at the server: IPPS or LPD when the
    /// printer's options ask for them, otherwise the LRSQ port.
    /// </summary>
    public static (string CommType, int Port) GetVpsxCommTypeAndPort(PrinterInstallInfo info)
    {
        var options = info.WindowsPrinterOptions ?? VpsxPrinterWindowsOptions.None;
        if (options.HasFlag(VpsxPrinterWindowsOptions.IPPS))
        {
            return (CommTypeIpps, info.IppsPort);
        }

        if (options.HasFlag(VpsxPrinterWindowsOptions.LPD))
        {
            return (CommTypeLpd, info.LpdPort);
        }

        return (CommTypeLrsq, info.LrsqPort);
    }

    /// <summary>
    /// The printer's SNMP settings; null when SNMP is not enabled for it.
    /// </summary>
    public static VpsxSnmpConfig? GetSnmpConfig(PrinterInstallInfo info)
    {
        if (!info.IsSnmpEnabled)
        {
            return null;
        }

        return new VpsxSnmpConfig
        {
            SnmpVersion = info.SnmpVersion,
            SnmpCommunity = info.SnmpCommunity!,
            SnmpReadUser = info.SnmpReadUser!,
            SnmpAuthProtocol = info.SnmpAuthProtocol!,
            SnmpAuthType = info.SnmpAuthType!,
            SnmpAuthPassword = info.SnmpAuthPassword!,
            SnmpPrivacyProtocol = info.SnmpPrivacyProtocol!,
            SnmpPrivacyType = info.SnmpPrivacyType!,
            SnmpPrivacyPassword = info.SnmpPrivacyPassword!,
            SnmpContext = info.SnmpContext!
        };
    }
}
