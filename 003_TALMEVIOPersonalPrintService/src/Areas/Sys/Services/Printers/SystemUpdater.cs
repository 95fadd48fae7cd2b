using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Runs system updates through the platform's printer updater, one at a time.
/// </summary>
internal class SystemUpdater : ISystemUpdater
{
    /// <summary>
    /// Shared by all instances, so scheduled, manual and start-up runs never overlap.
    /// </summary>
    private static readonly SemaphoreSlim UpdateLock = new(1, 1);

    private readonly IPrinterUpdater _printerUpdater;
    private readonly ILogger<SystemUpdater> _logger;

    public SystemUpdater(IPrinterUpdater printerUpdater, ILogger<SystemUpdater> logger)
    {
        _printerUpdater = printerUpdater;
        _logger = logger;
    }

    public async Task UpdateAsync(CancellationToken cancellationToken,
                                  bool manualRequest = false,
                                  bool enableDebug = false,
                                  bool savePrinterNames = false)
    {
        var context = new SystemUpdateContext
        {
            IsManual = manualRequest,
            EnableDebug = enableDebug,
            SavePrinterNames = savePrinterNames
        };

        using var scope = _logger
            .WithProperty("manualRequest", manualRequest)
            .WithProperty("enableDebug", enableDebug)
            .BeginScope();

        await UpdateLock.WaitAsync(cancellationToken);
        try
        {
            _logger.LogInformation("Starting system update");
            await _printerUpdater.UpdatePrintersAsync(context, cancellationToken);

            _logger
                .WithProperty("printersUpdated", context.PrintersUpdated)
                .WithProperty("printersDeleted", context.PrintersDeleted)
                .WithProperty("printersSkipped", context.PrintersSkipped)
                .WithProperty("printersFailed", context.PrintersFailed)
                .WithProperty("ndrvuUpdateExecuted", context.NdrvuUpdateExecuted)
                .LogInformation("System update complete");
        }
        finally
        {
            UpdateLock.Release();
        }
    }

    public async Task CheckForPortChangeAsync(CancellationToken cancellationToken)
    {
        await UpdateLock.WaitAsync(cancellationToken);
        try
        {
            await _printerUpdater.UpdateIfPortsChangedAsync(cancellationToken);
        }
        finally
        {
            UpdateLock.Release();
        }
    }
}
