using TALMEVIO.Logging.Internal.Handler.Properties;

namespace TALMEVIO.Logging.Internal.Handler
{
    /// <summary>
    /// Logging to a single log file.
    /// </summary>
    public class SimpleFileHandler : AbstractFileHandler<SimpleFileProperties>
    {
        /// <summary>
        /// Initializes a new SimpleFileHandler.
        /// </summary>
        public SimpleFileHandler(SimpleFileProperties props_)
            : base(props_)
        {
            // Just for informational purposes
            CurrentLogFile = ExpandPath(props_.FilePath);
        }


        public override void Log(LogRecord record_)
        {
            WriteRecord(record_);
        }

    } // end class SimpleFileHandler
} // end namespace TALMEVIO.Logging.Internal.Handler
