/*
 * Holds the system gateway client that all the platform-specific partials of this class use, and
 * downloads printer driver files from the gateway into a local file. Any failure during a download
 * becomes a ServiceNotAvailable PrinterAddException.
 */
using TALMEVIO.Gateway.API.Client.PrintServer;
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Threading.Tasks;


namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

public partial class GatewayPrinterInstallInfoSource : IPrinterInstallInfoSource
{
    private readonly ISystemGatewayClient _client;

    public GatewayPrinterInstallInfoSource(ISystemGatewayClient client)
    {
        _client = client;
    }

    public async Task<long> DownloadDriverFileAsync(string ippUrl, string filename, string filetype, string outputPath)
    {
        try
        {
            // FileMode.Create replaces any existing file at outputPath. FileShare.None locks the
            // file while the download streams into it through an asynchronous 8 KB buffer.
            await using var fs = new FileStream(outputPath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true);
            await _client.DownloadDriverFileAsync(filename, filetype, fs, InstallUtils.GetDriverFileDownloadOptions());
            // The stream starts empty, so its position after the download is returned as the
            // number of bytes written.
            return fs.Position;
        }
        catch (Exception ex)
        {
            throw new PrinterAddException(PrinterAddErrorType.ServiceNotAvailable, "Failed to download driver file", ex);
        }
    }
}
