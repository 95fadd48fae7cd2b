using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Tests;

/// <summary>
/// How a printer installed into CUPS is reached at the print server.
/// </summary>
public class PrinterInstallTests
{
    [Theory]
    [InlineData(VpsxPrinterWindowsOptions.IPPS | VpsxPrinterWindowsOptions.LPD, "TCPIP/IPPS", 5443)]
    [InlineData(VpsxPrinterWindowsOptions.LPD, "TCPIP/LPD", 5515)]
    [InlineData(VpsxPrinterWindowsOptions.None, "TCPIP/IPP", 5181)]
    public void CommTypeAndPort_AreTheNamesThePrintPathReads(VpsxPrinterWindowsOptions options, string commType, int port)
    {
        var info = new PrinterCupsInstallInfo
        {
            PrinterUrl = "ipp://127.0.0.1:5181/FLOOR1",
            IppsPort = 5443,
            LpdPort = 5515,
            LrsqPort = 5182,
            WindowsPrinterOptions = options
        };

        Assert.Equal((commType, port), InstallUtils.GetVpsxCommTypeAndPort(info));
    }
}
