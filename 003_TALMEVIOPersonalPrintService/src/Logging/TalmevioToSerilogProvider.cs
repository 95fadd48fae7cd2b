using Serilog;
using Serilog.Events;
using TALMEVIO.Logging;
using TalmevioLevel = TALMEVIO.Logging.Level;
using TalmevioLog = TALMEVIO.Logging.Log;
using TalmevioLogger = TALMEVIO.Logging.ILogger;
using TalmevioLoggerFactory = TALMEVIO.Logging.ILoggerFactory;

namespace TALMEVIO.PersonalPrint.Service.Logging;

/// <summary>
/// Sends what the TALMEVIO libraries log (TALMEVIO.Logging.Log) to Serilog's static
/// <see cref="Serilog.Log.Logger"/>, whichever logger is configured there at the time.
/// </summary>
public class TalmevioToSerilogProvider : ILogProvider
{
    private readonly string _globalLoggerName;

    public TalmevioToSerilogProvider(string globalLoggerName)
    {
        _globalLoggerName = globalLoggerName;
    }

    /// <summary>
    /// Installs the bridge as the TALMEVIO log provider (replacing an existing one when
    /// <paramref name="force"/> is set). Until a service or command configures logging, Serilog
    /// writes warnings and errors to the standard error stream, so start-up problems are seen.
    /// </summary>
    public static void Use(string globalLoggerName, bool force)
    {
        if (Serilog.Log.Logger == Serilog.Core.Logger.None)
        {
            Serilog.Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Warning()
                .Enrich.FromLogContext()
                .WriteTo.Console(standardErrorFromLevel: LogEventLevel.Verbose)
                .CreateLogger();
        }

        TalmevioLog.UseProvider(new TalmevioToSerilogProvider(globalLoggerName), force);
    }

    public TalmevioLoggerFactory GetLoggerFactory() => new Factory(_globalLoggerName);

    internal static LogEventLevel ToSerilogLevel(TalmevioLevel level) => level switch
    {
        TalmevioLevel.TRACE => LogEventLevel.Verbose,
        TalmevioLevel.DEBUG => LogEventLevel.Debug,
        TalmevioLevel.INFO => LogEventLevel.Information,
        TalmevioLevel.WARNING => LogEventLevel.Warning,
        TalmevioLevel.ERROR => LogEventLevel.Error,
        _ => LogEventLevel.Fatal
    };

    private sealed class Factory : TalmevioLoggerFactory
    {
        private readonly TalmevioLogger _globalLogger;

        public Factory(string globalLoggerName)
        {
            _globalLogger = new Logger(globalLoggerName);
        }

        public TalmevioLogger GetLogger(string name_) => new Logger(name_) { MinLevel = _globalLogger.MinLevel };

        public TalmevioLogger GetLogger(Type t_) => GetLogger(t_.FullName ?? t_.Name);

        public TalmevioLogger GetGlobalLogger() => _globalLogger;

        public void Shutdown()
        {
            // Serilog is flushed by the hosts (Log.CloseAndFlush), not by the TALMEVIO log.
        }
    }

    private sealed class Logger : TalmevioLogger
    {
        private readonly string _name;

        public Logger(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Lowest level passed on; Serilog's own minimum level filters further.
        /// </summary>
        public TalmevioLevel MinLevel { get; set; } = TalmevioLevel.TRACE;

        public bool IsEnabled(TalmevioLevel level) =>
            level != TalmevioLevel.OFF && level != TalmevioLevel.INVALID && level >= MinLevel
            && Serilog.Log.Logger.IsEnabled(ToSerilogLevel(level));

        public void Log<TState>(TalmevioLevel level, int eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(level))
            {
                return;
            }

            var message = formatter != null ? formatter(state, exception) : state?.ToString();
            var logger = Serilog.Log.Logger.ForContext(Serilog.Core.Constants.SourceContextPropertyName, _name);
            if (eventId != 0)
            {
                logger = logger.ForContext("EventId", eventId);
            }

            logger.Write(ToSerilogLevel(level), exception, "{Message:l}", message);
        }
    }
}
