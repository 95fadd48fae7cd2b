using Serilog;
using Serilog.Events;

namespace TALMEVIO.PersonalPrint.Service.Logging;

/// <summary>
/// A logging section ("System:Logging", "User:Logging", "System:Command:Logging",
/// "User:Command:Logging", "Manager:Logging").
/// </summary>
public class ServiceLoggingConfiguration
{
    /// <summary>
    /// Path of the rolling log file; the date goes in before the extension
    /// (e.g. "personal-print-system-service-.log" gives "personal-print-system-service-20250101.log").
    /// </summary>
    public string? FilePath { get; set; }

    public LogEventLevel Level { get; set; } = LogEventLevel.Information;

    public RollingInterval RollingInterval { get; set; } = RollingInterval.Day;

    /// <summary>
    /// Number of log files kept.
    /// </summary>
    public int RetentionCount { get; set; } = 31;

    /// <summary>
    /// Minimum levels per source context (namespace or class), e.g. "Microsoft.AspNetCore": "Warning".
    /// </summary>
    public Dictionary<string, LogEventLevel> Overrides { get; set; } = new();
}
