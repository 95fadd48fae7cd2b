/*
 * Polls the system service's status over IPC until it reports running or the time budget runs out,
 * and returns whether it came up. Each probe runs inside WaitForSuccessAsync, which receives the
 * probe, the total timeout and the delay to apply after a failed probe. Captured locals carry the
 * reported version and the last error out of the probe so they can be logged once the wait ends.
 */
using TALMEVIO.Extensions;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public static class ISystemServiceApiExtensions
{
    public static async Task<bool> WaitForSystemServiceAsync(
        this ISystemServiceIpc serviceIpc,
        TimeSpan? timeToWait = null,
        TimeSpan? timeAfterFailure = null,
        ILogger? logger = null)
    {
        // With no arguments, the wait lasts up to 30 seconds with a 250 ms pause after each failed
        // probe.
        var timeout = timeToWait ?? TimeSpan.FromSeconds(30);
        var failDelay = timeAfterFailure ?? TimeSpan.FromMilliseconds(250);
        Exception? lastException = null;
        string? version = null;
        
        logger?.LogInformation("Checking status of the system service");

        var result = await TALMEVIO.PersonalPrint.Service.Extensions.TaskExtensions.WaitForSuccessAsync(
            async ct =>
            {
                try
                {
                    var status = await serviceIpc.GetStatusAsync(ct);
                    // A null status, or Running being false or null, counts as not ready yet and
                    // triggers another probe.
                    if (status?.Running is not true)
                        return false;

                    version = status.Version;
                    return true;
                }
                catch (OperationCanceledException)
                {
                    // Cancellation is rethrown so the wait can stop instead of being treated as
                    // one more failed probe.
                    throw;
                }
                catch (Exception ex)
                {
                    logger?.WithProperty("delay", failDelay)
                        .LogWarning("System service not yet available, waiting to check again");
                    // Only the most recent failure is kept, and it is the one logged if the wait
                    // ends unsuccessfully.
                    lastException = ex;
                    return false;
                }
            },
            timeout,
            failDelay);

        if (result)
        {
            logger?.WithProperty("version", version).LogInformation("System service is running");
        }
        else
        {
            // On a timeout where every probe returned a non-running status without throwing,
            // lastException is still null.
            logger?.LogError(lastException, "System service failed to respond");
        }

        return result;
    }
}
