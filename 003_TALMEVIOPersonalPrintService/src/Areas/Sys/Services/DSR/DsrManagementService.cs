/*
 * Runs a hosted background loop that, about once a minute until shutdown, asks the DSR interaction
 * service to expire stale jobs and then to complete local release jobs. Each step resolves the
 * service from a new DI scope and logs its own failures. An exception in one step therefore
 * neither skips the other step nor ends the loop.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;

public class DsrManagementService : BackgroundService
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<DsrManagementService> _logger;

    /// <summary>
    /// Initializes a new instance of the <see cref="DsrManagementService"/> class.
    /// </summary>
    /// <param name="serviceProvider">The service provider.</param>
    /// <param name="logger">The logger.</param>
    public DsrManagementService(IServiceProvider serviceProvider, ILogger<DsrManagementService> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            await ExpireDsrJobsAsync(stoppingToken);
            await CompleteLocalReleaseJobsAsync(stoppingToken);

            try
            {
                // Cancellation during the wait is swallowed, so the loop condition, not an
                // exception, ends ExecuteAsync.
                await Task.Delay(TimeSpan.FromMinutes(1), stoppingToken);
            }
            catch (OperationCanceledException)
            {
            }
        }
    }

    private async Task ExpireDsrJobsAsync(CancellationToken stoppingToken)
    {
        try
        {
            using IServiceScope scope = _serviceProvider.CreateScope();

            IDsrInteractionService service = scope.ServiceProvider.GetRequiredService<IDsrInteractionService>();
            // Cancellations caused by shutdown are ignored silently. Any other exception,
            // including a cancellation from another source, is logged as an error.
            await service.CheckForExpiredJobsAsync(stoppingToken);
        }
        catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
        {
        }
        catch (Exception e)
        {
            _logger.LogError(e, "DSR expire attempt failed");
        }
    }

    private async Task CompleteLocalReleaseJobsAsync(CancellationToken stoppingToken)
    {
        try
        {
            using IServiceScope scope = _serviceProvider.CreateScope();

            IDsrInteractionService service = scope.ServiceProvider.GetRequiredService<IDsrInteractionService>();
            // Runs after the expiry step within the same loop pass.
            await service.CompleteLocalReleaseJobsAsync(stoppingToken);
        }
        catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
        {
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Complete Local Release jobs attempt failed");
        }
    }    
}
