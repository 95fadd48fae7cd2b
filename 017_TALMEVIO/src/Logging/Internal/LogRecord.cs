using System;

namespace TALMEVIO.Logging.Internal
{
    /// <summary>
    /// Immutable in practice once created. One instance is shared by every handler up the
    /// hierarchy, so handlers must not modify it.
    /// </summary>
    public class LogRecord
    {
        /// <summary>
        /// Gets or sets the log level. Please see Level class for
        /// more information on the list of levels.
        /// </summary>
        public Level Level
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the ID of the event.
        /// </summary>
        public int EventId
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the actual log message.
        /// </summary>
        public string Message
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the attached exception.
        /// </summary>
        public Exception Exception
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the timestamp.
        /// </summary>
        public DateTime Timestamp
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the source, i.e. the logger who issues this log record.
        /// </summary>
        public string Source
        {
            get;
            set;
        }
    }
}
