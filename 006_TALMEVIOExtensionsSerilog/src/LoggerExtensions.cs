/*
 * Adds a property to a Serilog logger's context only when that logger would emit events at a given
 * level. The Verbose and Debug variants pass their fixed level to ForContextIfMinimumLevel, which
 * makes the check.
 */
using Serilog;
using Serilog.Events;

namespace TALMEVIO.Extensions.Serilog;

public static class LoggerExtensions
{
    public static ILogger ForContextIfVerbose(
        this ILogger logger,
        string propertyName,
        object value,
        bool destructureObjects = false)
    {
        return logger.ForContextIfMinimumLevel(
            LogEventLevel.Verbose,
            propertyName,
            value,
            destructureObjects);
    }

    public static ILogger ForContextIfDebug(
        this ILogger logger,
        string propertyName,
        object value,
        bool destructureObjects = false)
    {
        return logger.ForContextIfMinimumLevel(
            LogEventLevel.Debug,
            propertyName,
            value,
            destructureObjects);
    }

    public static ILogger ForContextIfMinimumLevel(
        this ILogger logger,
        LogEventLevel level,
        string propertyName,
        object value,
        bool destructureObjects = false)
    {
        // When the level is disabled, the same logger comes back without the property. For
        // example, with a minimum level of Information, ForContextIfDebug adds nothing. The value
        // argument is still evaluated by the caller before this check.
        if (!logger.IsEnabled(level)) return logger;

        return logger.ForContext(propertyName, value, destructureObjects);
    }
}
