using System.Text;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.VPSX.SOAP;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;

/// <summary>
/// Downloads the policy data (JSON) and printer commands (XML) from the print server's SOAP
/// service.
/// </summary>
internal class ServerXPolicyDownloader : IPolicyDownloader
{
    private readonly ISoapClient _soapClient;
    private readonly IVpsxUriProvider _vpsxUriProvider;
    private readonly ILogger<ServerXPolicyDownloader> _logger;

    public ServerXPolicyDownloader(ISoapClient soapClient, IVpsxUriProvider vpsxUriProvider, ILogger<ServerXPolicyDownloader> logger)
    {
        _soapClient = soapClient;
        _vpsxUriProvider = vpsxUriProvider;
        _logger = logger;
    }

    public Task<bool> DownloadPolicyData(string path)
        => DownloadFile("policy data", path, uri => _soapClient.GetPolicyJsonAsync(uri));

    public Task<bool> DownloadPrinterCommands(string path)
        => DownloadFile("printer commands", path, uri => _soapClient.GetPrinterCommandsXmlAsync(uri));

    private async Task<bool> DownloadFile(string downloadType, string path, Func<Uri, Task<string?>> downloadFunc)
    {
        var uri = await _vpsxUriProvider.GetUriAsync();
        if (uri == null)
        {
            _logger.LogError("Failed to download " + downloadType + " due to the print server URI not being specified");
            return false;
        }

        using (_logger.WithProperty("path", path).WithProperty("uri", uri).BeginScope())
        {
            try
            {
                _logger.LogTrace("Downloading " + downloadType + " from the print server");

                var content = await downloadFunc(uri);
                if (content == null)
                {
                    _logger.LogWarning("No " + downloadType + " received from the print server");
                    return false;
                }

                // Staged next to the target and moved over it, so a failed write keeps the old file.
                var tmpPath = path + ".tmp";
                await File.WriteAllTextAsync(tmpPath, content, new UTF8Encoding(false));
                File.Move(tmpPath, path, true);

                _logger.LogTrace("Print server download of " + downloadType + " completed successfully");
                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to download " + downloadType + " from the print server");
                return false;
            }
        }
    }
}
