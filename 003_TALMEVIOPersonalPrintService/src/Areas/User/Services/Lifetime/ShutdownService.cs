/*
 * Runs a timed shutdown: StartShutdownAsync marks the service as shutting down, raises
 * ShuttingDown once per second while counting down, then waits for the tasks given to
 * RegisterShutdownTask before asking the host to stop. The countdown field is read and written
 * through Interlocked, so SecondsRemaining can be read from other threads mid-loop.
 */
using Microsoft.Extensions.Hosting;
using System.Collections.Concurrent;
using TALMEVIO.Logging.Structured;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Lifetime;

public class ShutdownService : IShutdownService
{
    private readonly IHostApplicationLifetime _appLifetime;
    private readonly ILogger<ShutdownService> _logger;
    private readonly int _secondsToNotify = 3;

    /// <summary>
    /// -1 means no countdown is running; the loop also leaves it at -1 when it ends.
    /// </summary>
    private int _remaining = -1;
    private readonly ConcurrentBag<Task> _shutdownTasks = [];
        
    public bool IsShuttingDown { get; private set; }
    /// <summary>
    /// CompareExchange with equal operands never changes the field, so this is an atomic read.
    /// </summary>
    public int SecondsRemaining => Interlocked.CompareExchange(ref _remaining, 0, 0);
    public event EventHandler<ShutdownPendingEvent> ShuttingDown;

    public ShutdownService(IHostApplicationLifetime appLifetime, ILogger<ShutdownService> logger)
    {
        _appLifetime = appLifetime;
        _logger = logger;
    }

    public async Task StartShutdownAsync()
    {
        IsShuttingDown = true;
        int secondsRemaining = _secondsToNotify;
        Interlocked.Exchange(ref _remaining, secondsRemaining);

        // With three seconds to notify, listeners see 3, 2, 1 and 0, about four seconds pass, and
        // the decrement to -1 ends the loop.
        while (secondsRemaining >= 0)
        {
            _logger.WithProperty("secondsRemaining", secondsRemaining).LogInformation("Waiting for shutdown");
            try
            {
                ShuttingDown?.Invoke(this, new ShutdownPendingEvent { SecondsRemaining = secondsRemaining });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error notifying listeners of shutdown pending event");
            }

            await Task.Delay(TimeSpan.FromSeconds(1));
            secondsRemaining = Interlocked.Decrement(ref _remaining);
        }

        var shutdownTasks = _shutdownTasks.ToList();
        _logger.WithProperty("shutdownTaskCount", shutdownTasks.Count).LogInformation("Waiting on required shutdown tasks to complete");
        // Tasks registered after the snapshot above are not awaited; each continuation completes
        // whatever its task's outcome, so a faulted or cancelled task cannot make WhenAll throw
        // and block the stop.
        await Task.WhenAll(shutdownTasks.Select(t => t.ContinueWith(t2 => t2.IsCompletedSuccessfully, TaskScheduler.Current)));

        _logger.LogInformation("Stopping application");
        _appLifetime.StopApplication();
    }

    public void RegisterShutdownTask(Task task)
    {
        _shutdownTasks.Add(task);
    }
}
