using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Principal;
using TALMEVIO.Logging;
using TALMEVIO.Logging.Structured;
using TALMEVIO.Net.TerminalServices;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.Win32;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;

// ReSharper disable once CheckNamespace
namespace TALMEVIO.PersonalPrint.Service.Process;

/// <summary>
/// Provides methods for executing external processes and capturing their output, including support for handling both
/// standard output and standard error streams.
/// </summary>
/// <remarks>ProcessHelper is designed to simplify the execution of command-line applications from .NET
/// code, enabling retrieval of all process output as a structured result object. It handles
/// asynchronous process execution and output capture, making it suitable for scenarios where non-blocking process
/// invocation is required. Process execution supports cancellation via CancellationToken, allowing for responsive
/// termination of long-running processes.</remarks>
internal static partial class ProcessHelper
{
    /// <summary>
    /// Starts a new process asynchronously, captures all of its output and error, and then
    /// returns the results.
    /// </summary>
    /// <param name="fileName">Path to executable</param>
    /// <param name="arguments">Arguments to executable</param>
    /// <param name="cancellationToken">Cancellation token for process execution</param>
    /// <param name="includeStandardError">If true, captures the process's standard error</param>
    /// <returns>The result of the execution</returns>
    public static async Task<ProcessExecutionResult> StartProcessAndCaptureAllOutputAsync(string fileName, string arguments, CancellationToken cancellationToken = default, bool includeStandardError = true)
    {
        // The process is not disposed here; ownership passes to the caller through the result.
        var process = new global::System.Diagnostics.Process
        {
            // Standard output is always redirected because the capture code always begins reading
            // it; standard error follows the flag.
            StartInfo = new ProcessStartInfo(fileName, arguments)
                        {
                            RedirectStandardError = includeStandardError,
                            RedirectStandardOutput = true
                        }
        };

        ProcessExecutionResult result = new()
        {
            Process = process,
            Output = await process.StartCaptureAndWaitAsync(cancellationToken, includeStandardError)
        };

        return result;
    }

    /// <summary>
    /// Determines whether the current process is running with administrative or privileged rights on the supported
    /// operating systems.
    /// </summary>
    /// <remarks>On Windows, this method checks if the current user has administrative privileges. On Linux
    /// and macOS, it determines if the process is running as the root user. The method relies on platform-specific APIs
    /// and is not supported on other operating systems.</remarks>
    /// <returns>true if the current process is running with administrative privileges; otherwise, false.</returns>
    /// <exception cref="PlatformNotSupportedException">Thrown if the current operating system is not Windows, Linux, or macOS.</exception>
    public static bool IsRunningAsAdmin()
    {
        // On Linux and macOS, a user id of 0 means root, which counts as admin.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) || RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            return UnsafeNativeMethods.getuid() == 0;
        }

        // Every platform other than Windows, Linux and macOS ends up here, and the method throws
        // rather than returning false.
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            throw new PlatformNotSupportedException("Unsupported platform - Cannot determine if running as admin");
        }

        using WindowsIdentity? identity = WindowsIdentity.GetCurrent();
        // The Administrator role check goes by group membership in the current token.
        WindowsPrincipal principal = new(identity);

        return principal.IsInRole(WindowsBuiltInRole.Administrator);
    }

    /// <summary>
    /// Attempts to start user service instances for all active local user sessions.
    /// </summary>
    /// <remarks>This method enumerates all active local terminal sessions and starts a user service
    /// instance for each session in which a user account is present. The method logs information about the number
    /// of sessions found and any failures encountered while starting user services. Sessions without an associated
    /// user are skipped. If the operation fails for any session, the corresponding result entry indicates failure and
    /// includes an error message. If the initial query for sessions fails, the returned object contains an error
    /// message and no session results.</remarks>
    /// <param name="logger">The logger used to record informational and error messages during the operation. Cannot be null.</param>
    /// <returns>A <see cref="UserServiceStartResult"/> containing the outcome of attempting to start user services for each
    /// relevant session. The result includes a list of <see cref="UserServiceStartInfo"/> entries for each session
    /// processed and an error message if a failure occurs.</returns>
    [SupportedOSPlatform("windows")]
    internal static UserServiceStartResult StartUserServicesForExistingSessions(ILogger logger)
    {
        UserServiceStartResult result = new();

        List<Session> activeSessions;

        try
        {
            // A failure to query sessions is caught below and reported through the result, so
            // callers get an error message rather than an exception.
            var allLocalSessions = TerminalServices.QuerySessions();

            // Only sessions with both a domain and a user are kept, which drops entries where no
            // one is signed in. Null entries are also skipped by the null-conditional check.
            activeSessions = allLocalSessions
                            .Where(s => !string.IsNullOrEmpty(s?.Domain)
                                        && !string.IsNullOrEmpty(s.User))
                            .ToList();
        }
        catch (Exception ex)
        {
            result.ErrorMessage = "Failed to retrieve existing user sessions";
            logger.LogError(ex, result.ErrorMessage);

            return result;
        }

        // An empty session list is not an error, so ErrorMessage stays null.
        if (!activeSessions.Any())
        {
            logger.LogInformation("No existing user sessions found");

            return result;
        }

        logger.WithProperty("activeSessions", activeSessions.Select(s => s.SessionId))
              .WithProperty("activeUsers", activeSessions.Select(s => s.Domain + "\\" + s.User))
              .LogInformation("Ensuring user service instances are running for existing user session(s)");

        foreach (Session session in activeSessions)
        {
            // Each session is handled on its own; StartUserService catches its own errors, so one
            // failure does not stop the loop.
            result.Sessions.Add(StartUserService(logger, (int)session.SessionId, session.Domain + "\\" + session.User));
        }

        // Sessions where the launcher is already running count as success; only FailedToStart sets
        // the error message.
        bool anyErrors = result.Sessions.Any(s => s.State == UserServiceStartState.FailedToStart);

        if (anyErrors)
        {
            result.ErrorMessage = "Failed to start user service for one or more sessions";
        }

        return result;
    }

    /// <summary>
    /// Starts the user service for the specified session, ensuring that only one instance of the service is running
    /// per user session.
    /// </summary>
    /// <remarks>If a user service process already exists for the specified session, this method returns
    /// information about the existing process and does not start a new instance. If the process path cannot be
    /// determined or the service fails to start, the returned information indicates the failure and provides an error
    /// message. This method is intended for use in scenarios where service instances must be managed on a per-session
    /// basis.</remarks>
    /// <param name="logger">The logger instance used to record informational and error messages during the service startup operation.</param>
    /// <param name="sessionId">The unique identifier of the user session for which the service should be started.</param>
    /// <param name="user">The name of the user associated with the session. If null, the user name is determined automatically from the
    /// system.</param>
    /// <returns>A UserServiceStartInfo object containing details about the outcome of the service startup attempt, including
    /// the session ID, user name, state (started, already running, or failed), process ID, and any relevant error
    /// message.</returns>
    [SupportedOSPlatform("windows")]
    internal static UserServiceStartInfo StartUserService(ILogger logger, int sessionId, string? user = null)
    {
        // Looking up the name is only for the result and the logs, so a failed lookup falls back
        // to "unknown" instead of stopping the launch.
        if (user is null)
        {
            try
            {
                string domain = TerminalServices.QueryDomainName(default, sessionId);
                string username = TerminalServices.QueryUserName(default, sessionId);

                user = domain + "\\" + username;
            }
            catch (Exception)
            {
                user = "unknown";
            }
        }

        using IDisposable scope = logger.WithProperty("sessionId", sessionId)
                                        .BeginScope();

        try
        {
            // The launcher is matched by process name and session, so a launcher in another user's
            // session does not stop one from starting here. Any same-named process in this session
            // counts as already running.
            global::System.Diagnostics.Process? existingUserSvcProcess = global::System.Diagnostics.Process.GetProcessesByName("TALMEVIO.PersonalPrint.Launcher")
                                                                                                            .FirstOrDefault(p => p.SessionId == sessionId);

            if (existingUserSvcProcess != null)
            {
                logger.LogInformation("TALMEVIO.PersonalPrint.Launcher is already running in session");

                return new UserServiceStartInfo(sessionId, user, UserServiceStartState.AlreadyRunning, existingUserSvcProcess.Id);
            }

            logger.LogInformation("Starting user service");

            // determine the path to the current process
            string? path = global::System.Diagnostics.Process.GetCurrentProcess()
                                                             .MainModule?.FileName;

            // MainModule can be null or inaccessible. Without a path the launcher cannot be
            // located, so this returns a failed result.
            if (string.IsNullOrEmpty(path))
            {
                logger.LogError("Could not determine process path");

                return new UserServiceStartInfo(sessionId, user, UserServiceStartState.FailedToStart, 0, "Could not determine path to TALMEVIO.PersonalPrint.Service.exe process");
            }

            string folder = Path.GetDirectoryName(path)!;

            // The launcher is expected to sit next to the service executable in the same folder.
            string launcherPath = Path.Join(folder, "TALMEVIO.PersonalPrint.Launcher.exe");

            // The launcher is started in the target session with the service folder as its working
            // directory. The returned pid is logged and reported.
            uint pid = UserProcess.StartUserProcess((uint)sessionId, launcherPath, "user service", folder);

            logger.WithProperty("pid", pid)
                  .LogInformation("User service started successfully");

            return new UserServiceStartInfo(sessionId, user, UserServiceStartState.Started, (int)pid);
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed to start user service");

            // Any exception is turned into a failed result carrying its message, so callers never
            // have to catch.
            return new UserServiceStartInfo(sessionId, user, UserServiceStartState.FailedToStart, 0, e.Message);
        }
    }

    /// <summary>
    /// Provides access to native methods for retrieving Unix user identifiers.
    /// </summary>
    /// <remarks>The methods in this class invoke native system calls on Unix-based platforms such as Linux
    /// and macOS. All methods are supported only on Unix-like operating systems.</remarks>
    internal static partial class UnsafeNativeMethods
    {
        /// <summary>
        /// This only resolves on Unix-like systems; IsRunningAsAdmin calls it only after checking
        /// for Linux or macOS.
        /// </summary>
        [LibraryImport("libc")]
        [SupportedOSPlatform("linux")]
        [SupportedOSPlatform("osx")]
        internal static partial uint getuid();
    }
}
