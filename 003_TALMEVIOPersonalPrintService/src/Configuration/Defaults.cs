using TALMEVIO.PersonalPrint.Service.IO;

namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// In-memory configuration layered under every file (<see cref="ConfigurationDefaults"/>) and
/// over every other source (<see cref="ConfigurationForcedOverrides"/>).
/// </summary>
public static class Defaults
{
    internal const string SystemServiceLogFileName = "personal-print-system-service-.log";
    internal const string UserServiceLogFileName = "personal-print-manager-.log";
    internal const string SystemCommandLogFileName = "personal-print-system-command-.log";
    internal const string UserCommandLogFileName = "personal-print-user-command-.log";

    /// <summary>
    /// Values used when no file sets them: the log file of each service and command (a rolling
    /// file, so the date goes in before ".log") and the hosts the services answer to.
    /// </summary>
    public static IEnumerable<KeyValuePair<string, string?>> ConfigurationDefaults =>
    [
        new("AllowedHosts", "localhost;127.0.0.1;[::1]"),
        new("System:Logging:FilePath", Path.Join(PathHelper.GetDefaultSystemLogFilesPath(), SystemServiceLogFileName)),
        new("System:Command:Logging:FilePath", Path.Join(PathHelper.GetDefaultSystemLogFilesPath(), SystemCommandLogFileName)),
        new("User:Logging:FilePath", Path.Join(PathHelper.GetDefaultUserLogFilesDirPath(), UserServiceLogFileName)),
        new("User:Command:Logging:FilePath", Path.Join(PathHelper.GetDefaultUserLogFilesDirPath(), UserCommandLogFileName)),
    ];

    /// <summary>
    /// Keys that no file, secret or command-line argument may change. None at present.
    /// </summary>
    public static IEnumerable<KeyValuePair<string, string?>> ConfigurationForcedOverrides => [];
}
