using TALMEVIO.Logging.Internal;

namespace TALMEVIO.Logging
{
    /// <summary>
    /// Provider used by <see cref="Log"/> when none is installed: the built-in logger factory,
    /// whose global logger starts at TRACE with no handlers until some are added.
    /// </summary>
    public class DefaultLogProvider : ILogProvider
    {
        public ILoggerFactory GetLoggerFactory()
        {
            return new InternalLoggerFactory();
        }
    }
}
