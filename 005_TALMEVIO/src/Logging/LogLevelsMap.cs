using Microsoft.Extensions.Logging;

namespace TALMEVIO.Logging
{
    /// <summary>
    /// Maps the levels of event messages to Microsoft.Extensions.Logging levels.
    /// </summary>
    public static class LogLevelsMap
    {
        /// <summary>
        /// FATAL becomes Critical; OFF and INVALID become None, which no logger writes.
        /// </summary>
        public static LogLevel Map(Level level)
        {
            switch (level)
            {
                case Level.TRACE: return LogLevel.Trace;
                case Level.DEBUG: return LogLevel.Debug;
                case Level.INFO: return LogLevel.Information;
                case Level.WARNING: return LogLevel.Warning;
                case Level.ERROR: return LogLevel.Error;
                case Level.FATAL: return LogLevel.Critical;
                default: return LogLevel.None;
            }
        }
    }
}
