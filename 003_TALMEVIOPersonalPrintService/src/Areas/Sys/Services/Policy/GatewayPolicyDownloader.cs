/*
 * Downloads policy data and printer commands from the gateway into files on disk and reports
 * success as a bool. Both public methods hand DownloadFile a label and a call that writes into a
 * stream. DownloadFile writes into a sibling ".tmp" file, then moves it over the target, so a
 * download that fails partway leaves any existing target file unchanged.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Client.PrintServer.Policy;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy
{
    internal class GatewayPolicyDownloader : IPolicyDownloader
    {
        private readonly ISystemGatewayClient _gatewayClient;
        private readonly ILogger<GatewayPolicyDownloader> _logger;

        public GatewayPolicyDownloader(ISystemGatewayClient gatewayClient, ILogger<GatewayPolicyDownloader> logger)
        {
            _gatewayClient = gatewayClient;
            _logger = logger;
        }

        /// <summary>
        /// Returns true only after the stream is fully written and moved into place. Any exception
        /// from creating, writing or moving is logged and returned as false instead of being
        /// thrown.
        /// </summary>
        private async Task<bool> DownloadFile(string downloadType, string path, Func<Stream, Task> downloadFunc)
        {
            var url = _gatewayClient.UriProvider.ServiceUri;

            if (url == null)
            {
                _logger.LogError("Failed to download " + downloadType + " due to the GatewayUri not being properly specified");
            }

            // The scope attaches the target path and gateway URI to every log entry written inside
            // it.
            using (_logger
                .WithProperty("path", path)
                .WithProperty("uri", url)
                .BeginScope())
            {
                try
                {
                    _logger.LogTrace("Downloading " + downloadType + " via the Gateway");

                    var tmpPath = path + ".tmp";

                    // The stream is disposed before the move, so the temp file is closed when
                    // File.Move runs.
                    await using (var fs = File.Create(tmpPath))
                    {
                        await downloadFunc(fs);
                    }

                    // Overwrite is true, so an existing file at path is replaced.
                    File.Move(tmpPath, path, true);

                    _logger.LogTrace("Gateway download of " + downloadType + " completed successfully");

                    return true;
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "Failed to download " + downloadType + " via the Gateway");

                    return false;
                }
            }
        }

        public Task<bool> DownloadPolicyData(string path)
        {
            // A default token is never cancelled, so nothing here can stop the download once it
            // starts.
            return DownloadFile("policy data", path, (Stream stream) => _gatewayClient.DownloadPolicyDataAsync(stream, default(CancellationToken), null));
        }

        public Task<bool> DownloadPrinterCommands(string path)
        {
            return DownloadFile("printer commands", path, (Stream stream) => _gatewayClient.DownloadPolicyPrinterCommandsAsync(stream, default(CancellationToken), null));
        }
    }
}
