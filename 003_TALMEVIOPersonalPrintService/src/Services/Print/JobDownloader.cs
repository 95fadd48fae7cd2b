using System.Collections.Concurrent;
using System.IO;
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.PrintServer;
using TALMEVIO.IO;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Services.Print
{
    /// <summary>
    /// Local delivery of a print server job: downloads it from the gateway as PDF into a temporary
    /// file, prints that file to a local printer and reports the outcome back to the gateway.
    /// </summary>
    public class JobDownloader : IJobDownloader
    {
        private const string DownloadFormat = "pdf";

        private readonly IGatewayClient _gatewayClient;
        private readonly ILocalDeliveryService _localDeliveryService;
        private readonly ILogger<JobDownloader> _logger;
        private readonly ConcurrentDictionary<string, CancellationTokenSource> _downloads = new();

        public JobDownloader(IGatewayClient gatewayClient, ILocalDeliveryService localDeliveryService, ILogger<JobDownloader> logger)
        {
            _gatewayClient = gatewayClient;
            _localDeliveryService = localDeliveryService;
            _logger = logger;
        }

        public event IJobDownloader.JobProgressUpdateCallback? JobProgressUpdated;

        public async Task StartDownloadAndPrintAsync(VpsxPrintJob job, string printerName, IProgress<StreamProgress> downloadProgress, IProgress<StreamProgress> spoolProgress)
        {
            // The gateway converts the job before the download starts; the first download progress ends that state.
            var status = new JobStatus { IsServerProcessing = true, IsCancelable = true };
            var jobId = job.SpoolId.ToString();
            using var cts = new CancellationTokenSource();
            _downloads[job.GlobalId] = cts;
            var file = Path.GetTempFileName();

            using var logScope = _logger.WithProperty("job", job.GlobalId).WithProperty("printer", printerName).BeginScope();

            try
            {
                OnProgress(job, status);

                LocalDeliveryResult result;
                await using (var output = File.Create(file))
                {
                    var response = await _gatewayClient.DownloadLocalDeliveryJobAsync(job.PrinterName, jobId, DownloadFormat, output, cts.Token, null, downloadProgress);
                    result = new LocalDeliveryResult(response?.Error, response?.ErrorDescription);
                }

                status.IsDownloading = false;
                if (result.Error != null)
                {
                    _logger.WithProperty("error", result.Error).WithProperty("description", result.Description).LogError("Failed to download job for local delivery");
                    status.IsDownloadFailed = true;
                    status.IsCancelable = false;
                    status.DownloadErrorText = result.Description ?? result.Error;
                    OnProgress(job, status);
                    return;
                }

                // Once printing starts, the job can no longer be taken back.
                status.IsSpooling = true;
                status.IsCancelable = false;
                OnProgress(job, status);

                try
                {
                    await _localDeliveryService.PrintAsync(file, printerName, job.Document, spoolProgress);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Failed to print downloaded job");
                    status.IsSpooling = false;
                    status.IsSpoolFailed = true;
                    status.SpoolErrorText = ex.Message;
                    OnProgress(job, status);
                    return;
                }

                status.IsSpooling = false;
                status.IsComplete = true;
                OnProgress(job, status);
                _logger.LogInformation("Delivered job to local printer");

                await _gatewayClient.ReportLocalDeliverySuccessAsync(job.PrinterName, jobId, printerName);
            }
            catch (OperationCanceledException)
            {
                _logger.LogInformation("Local delivery canceled");
                status.IsDownloading = false;
                status.IsCancelable = false;
                status.IsDownloadFailed = true;
                status.DownloadErrorText = "Canceled by user";
                OnProgress(job, status);
                await _gatewayClient.ReportLocalDeliveryCanceledAsync(job.PrinterName, jobId);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Local delivery failed");
                status.IsDownloading = false;
                status.IsCancelable = false;
                status.IsDownloadFailed = true;
                status.DownloadErrorText = ex.Message;
                OnProgress(job, status);
            }
            finally
            {
                _downloads.TryRemove(job.GlobalId, out _);
                File.Delete(file);
            }
        }

        /// <summary>
        /// True when a download of the job was running and is now being canceled.
        /// </summary>
        public Task<bool> CancelAsync(VpsxPrintJob job)
        {
            if (_downloads.TryGetValue(job.GlobalId, out var cts))
            {
                cts.Cancel();
                return Task.FromResult(true);
            }

            return Task.FromResult(false);
        }

        private void OnProgress(VpsxPrintJob job, JobStatus status) => JobProgressUpdated?.Invoke(job, status);

        private record LocalDeliveryResult(string? Error, string? Description);
    }
}
