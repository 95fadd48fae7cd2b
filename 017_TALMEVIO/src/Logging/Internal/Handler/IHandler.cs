namespace TALMEVIO.Logging.Internal.Handler
{
    using TALMEVIO.Logging.Internal.Formatter;

    /// <summary>
    /// Defines an interface for a logging handler that processes log records.
    /// </summary>
    public interface IHandler
    {
        /// <summary>
        /// A handler applies its own MinLogLevel in addition to the logger's minimum.
        /// </summary>
        string Name { get; set; }
        Level MinLogLevel { get; set; }
        IFormatter Formatter { get; set; }

        bool IsLogLevelEnabled(Level level_);
        void Log(LogRecord record_);
        /// <summary>
        /// Startup and Shutdown bracket the handler's active lifetime.
        /// </summary>
        void Startup();
        void Shutdown();
    }
}
