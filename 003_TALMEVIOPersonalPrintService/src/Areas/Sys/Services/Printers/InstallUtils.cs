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
    /// printer's options ask for them, otherwise IPP on the port of the printer URL.
    /// </summary>
    public static (string CommType, int Port) GetVpsxCommTypeAndPort(PrinterInstallInfo info)
    {
        var options = info.WindowsPrinterOptions ?? VpsxPrinterWindowsOptions.None;
        if (options.HasFlag(VpsxPrinterWindowsOptions.IPPS))
        {
            return ("TCPIP/IPPS", info.IppsPort);
        }

        if (options.HasFlag(VpsxPrinterWindowsOptions.LPD))
        {
            return ("TCPIP/LPD", info.LpdPort);
        }

        return ("TCPIP/IPP", new Uri(info.PrinterUrl!).Port);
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
