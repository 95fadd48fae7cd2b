namespace TALMEVIO.Logging
{
    /// <summary>
    /// Defines an interface for a logging provider that can create loggers.
    /// </summary>
    public interface ILogProvider
    {
        /// <summary>
        /// Entry point for obtaining the logger factory.
        /// </summary>
        ILoggerFactory GetLoggerFactory();
    }
}
