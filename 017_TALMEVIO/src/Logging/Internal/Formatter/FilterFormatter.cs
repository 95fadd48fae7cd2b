namespace TALMEVIO.Logging.Internal.Formatter
{
    public class FilterFormatter : IFormatter
    {
        /// <summary>
        /// Message type for informational log message.
        /// </summary>
        private const string MSG_TYPE_INFO = "INFO";

        /// <summary>
        /// Message type for warning log message.
        /// </summary>
        private const string MSG_TYPE_WARN = "WARN";

        /// <summary>
        /// Message type for error log message.
        /// </summary>
        private const string MSG_TYPE_ERROR = "ERROR";

        /// <summary>
        /// Message type for debug log message.
        /// </summary>
        private const string MSG_TYPE_DEBUG = "DEBUG";


        /// <summary>
        /// Cached value of last log message - used for the command filter
        /// behavior.
        /// </summary>
        private string _lastMsgType = string.Empty;

        /// <summary>
        /// Used for thread synchronization.
        /// </summary>
        private object _sync = new object();


        public string Format(LogRecord record_)
        {
            // TRACE, DEBUG and any unknown level fall back to DEBUG.
            string msgType = MSG_TYPE_DEBUG;

            switch(record_.Level)
            {
                case Level.INFO: msgType = MSG_TYPE_INFO; break;
                case Level.WARNING: msgType = MSG_TYPE_WARN; break;

                // The Message Filter only supports either Error or Debug,
                // so we'll treat this as an error.
                case Level.ERROR: case Level.FATAL: msgType = MSG_TYPE_ERROR; break;
            }

            // The last type is shared across threads, so the compare and update must happen
            // together.
            lock(_sync)
            {
                // If not specified, specify type. Otherwise just use the message.
                if (msgType != _lastMsgType)
                {
                    _lastMsgType = msgType;
                    return "<!VPSX-MsgType>" + msgType + "\n" + record_.Message;
                }

                return record_.Message;
            }
        }
    }
}
