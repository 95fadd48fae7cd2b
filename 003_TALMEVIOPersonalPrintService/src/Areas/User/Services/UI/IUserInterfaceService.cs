/*
 * Names the UI windows by UserInterfaceId. LaunchAsync opens one with optional arguments and can
 * wait for it to exit. AwaitResultAsync waits for a UI's result by relative URI and event type.
 */
using TALMEVIO.PersonalPrint.Service.IO;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;
using SerilogILogger = Serilog.ILogger;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

public enum UserInterfaceId
{

    Login,
    Dashboard,
    JobDelegates,
    JobPrompt,
    LocalRelease
}

public interface IUserInterfaceService
{
    Task LaunchAsync(UserInterfaceId id, CancellationToken cancellationToken = default, string[]? args = null, bool waitForExit = false);

    Task<TResult?> AwaitResultAsync<TResult>(string relativeUri, string eventType = "close") where TResult : class;
}
