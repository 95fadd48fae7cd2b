using System.Runtime.Versioning;
using TALMEVIO.LPR;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.LPR;

/// <summary>
/// Hosts the LPR server that receives the jobs Windows sends to managed printers' LPR ports. Each
/// managed printer's print server name is served as a queue whose jobs go to the queue processor.
/// </summary>
[SupportedOSPlatform("windows")]
internal class LprListener : BackgroundService
{
    private readonly LPRServer _server;
    private readonly ILprQueueProcessor _processor;
    private readonly IPrinterRepository _printerRepository;
    private readonly ILogger<LprListener> _logger;

    public LprListener(IOptions<LPRServerConfig> config,
                       ILprQueueProcessor processor,
                       IPrinterRepository printerRepository,
                       ILogger<LprListener> logger)
    {
        _server = new LPRServer(config.Value);
        _processor = processor;
        _printerRepository = printerRepository;
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        _printerRepository.PrintersChanged += OnPrintersChanged;
        try
        {
            foreach (var printer in await _printerRepository.GetAllAsync())
            {
                AddQueue(printer.VpsxPrinterName);
            }

            _logger
                .WithProperty("bindAddress", _server.Config.BindAddress)
                .WithProperty("port", _server.Config.Port)
                .LogInformation("Starting LPR listener");

            await _server.RunAsync(stoppingToken);
        }
        catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
        {
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "LPR listener failed");
        }
        finally
        {
            _printerRepository.PrintersChanged -= OnPrintersChanged;
        }
    }

    private void OnPrintersChanged(object? sender, PrinterChangeEvent e)
    {
        if (e.Type == PrinterChangeEventType.Deleted)
        {
            _server.RemoveQueue(e.Printer.VpsxPrinterName);
        }
        else
        {
            AddQueue(e.Printer.VpsxPrinterName);
        }
    }

    private void AddQueue(string? name)
    {
        if (!string.IsNullOrEmpty(name) && !_server.IsQueueValid(name))
        {
            _server.AddQueue(new ProcessorQueue(name, _processor));
        }
    }

    /// <summary>
    /// Presents the queue processor as an LPR server queue.
    /// </summary>
    private sealed class ProcessorQueue(string queueName, ILprQueueProcessor processor) : ILPRQueue
    {
        public string QueueName => queueName;

        /// <summary>
        /// Jobs are handed on as soon as they arrive, so no job ever waits in this queue.
        /// </summary>
        public Task<string> GetQueueStatusShortAsync(List<string> ids) => Task.FromResult(string.Empty);

        public Task<string> GetQueueStatusLongAsync(List<string> ids) => Task.FromResult(string.Empty);

        public Task<bool> PrintAnyWaitingJobsAsync() => Task.FromResult(true);

        public Task<bool> RemoveJobsAsync(string agent, List<string> ids) => Task.FromResult(false);

        public async Task<LPRJob?> AllocateJobAsync() => await processor.AllocateJobAsync(queueName);

        public Task<bool> JobPendingAsync(LPRJob job) => processor.RetrieveLocalJobDataAsync(job);

        public Task<bool> EnqueueJobAsync(LPRJob job) => processor.EnqueueJobAsync(job);

        public Task JobAbortedAsync(LPRJob job) => processor.AbortJobAsync(job);
    }
}
