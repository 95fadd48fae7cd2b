using TALMEVIO.Logging.Internal.Handler.Properties;

namespace TALMEVIO.Logging.Internal.Handler
{
    /// <summary>
    /// Handler for logging to the debug output.
    /// </summary>
    public class DebugHandler : BaseHandler<DebugProperties>
    {
        /// <summary>
        /// To prevent multithreading issues.
        /// </summary>
        private readonly object _sync = new object();


        /// <summary>
        /// Initializes a new DebugHandler.
        /// </summary>
        public DebugHandler(DebugProperties properties_)
            : base(properties_)
        {
        }


        /// <summary>
        /// Writes the given record to the debug output.
        /// </summary>
        /// <param name="record_"></param>
        public override void Log(LogRecord record_)
        {
            string formatted = Format(record_);

            lock (_sync)
            {
                // Output is serialized so lines from different threads do not interleave.
                System.Diagnostics.Debug.WriteLine(formatted);
            }
        }
    }
}
