namespace TALMEVIO.Migration.WebApi.Models.Logging;

/// <summary>
/// Specifies the meaning and relative importance of a log message.
/// </summary>
public enum LogLevel : short
{
    /// <summary>Trace: Logs that contain the most detailed messages. These messages may contain sensitive application data. These messages are disabled by default and should never be enabled in a production environment.</summary>
    Trace = 0,
    /// <summary>Debug: Information Debugging: Logs that are used for interactive investigation during development. These logs should primarily contain information useful for debugging and have no long-term value.</summary>
    Debug = 1,
    /// <summary>Information: Logs that track the general flow of the application. These logs should have long-term value.</summary>
    Information = 2,
    /// <summary>Warning: Logs that highlight an abnormal or unexpected event in the application flow, but do not otherwise cause the application execution to stop.</summary>
    Warning = 3,
    /// <summary>Error: Logs that highlight when the current flow of execution is stopped due to a failure. These should indicate a failure in the current activity, not an application-wide failure.</summary>
    Error = 4,
    /// <summary>Critical: Logs that describe an unrecoverable application or system crash, or a catastrophic failure that requires immediate attention.</summary>
    Critical = 5,
    /// <summary>None: Not used for writing log messages. Specifies that a logging category should not write any messages.</summary>
    None = 6
}
