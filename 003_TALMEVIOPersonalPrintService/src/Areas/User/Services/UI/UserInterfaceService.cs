/*
 * Starts the separate UI executable for a given UI id and hands back a waiter for a result that
 * the UI reports later. LaunchAsync builds an argument list from the configured prefix, the
 * lower-cased id and any extra arguments. It then starts the process and optionally waits for it
 * to exit. AwaitResultAsync delegates to the shared wait notifier, so callers register the wait
 * before launching and do not miss an early result.
 */
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Diagnostics;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

internal class UserInterfaceService : IUserInterfaceService
{
    private readonly ILogger<UserInterfaceService> _logger;
    private readonly UIApplicationOptions _options;
    private readonly IUIWaitNotifier _notifier;

    public UserInterfaceService(IOptions<UIApplicationOptions> options,
        ILogger<UserInterfaceService> logger,
        IUIWaitNotifier notifier)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _options = options?.Value ?? throw new ArgumentNullException(nameof(options));
        _notifier = notifier ?? throw new ArgumentNullException(nameof(notifier));
    }

    public async Task LaunchAsync(UserInterfaceId id,
        CancellationToken cancellationToken = default,
        string[]? args = null,
        bool waitForExit = false)
    {
        List<string> arguments = [];
        if (!string.IsNullOrEmpty(_options.PrefixArguments))
        {
            // The prefix is added as a single argument even if it contains spaces, because
            // ArgumentList quotes each entry separately.
            arguments.Add(_options.PrefixArguments);
        }
        // The lower-cased string form of the id selects the UI view, e.g. "JobPrompt" becomes
        // "jobprompt".
        arguments.Add(id.ToString().ToLowerInvariant());
        if (args != null && args.Length > 0)
        {
            arguments.AddRange(args);
        }
        // Disposing the Process object releases only its handle. When waitForExit is false, the
        // started UI keeps running after this method returns.
        using var process = new System.Diagnostics.Process()
        {
            StartInfo = new ProcessStartInfo()
            {
                FileName = _options.ExecutablePath,
                UseShellExecute = false,
                CreateNoWindow = false
            }
        };
        foreach (var argument in arguments)
        {
            process.StartInfo.ArgumentList.Add(argument);
        }
        if (!string.IsNullOrEmpty(_options.WorkingDirectory))
        {
            process.StartInfo.WorkingDirectory = _options.WorkingDirectory;
        }
        _logger
            .WithProperty("command", process.StartInfo.FileName)
            .WithProperty("args", string.Join(" ", arguments.Select(a => $"\"{a}\"")))
            .LogDebug("Launching UI");
        process.Start();
        if (waitForExit)
        {
            // Cancelling the token ends the wait with OperationCanceledException but does not
            // terminate the UI process.
            await process.WaitForExitAsync(cancellationToken);
        }
    }

    public Task<TResult?> AwaitResultAsync<TResult>(string relativeUri,
        string eventType = UIConstants.Events.CLOSE)
        where TResult : class
    {
        return _notifier.WaitForUIAsync<TResult>(relativeUri, eventType);
    }
}
