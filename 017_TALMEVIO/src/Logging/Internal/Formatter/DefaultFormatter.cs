using System.Globalization;

namespace TALMEVIO.Logging.Internal.Formatter
{
    /// <summary>
    /// This is the default formatter for messages.
    /// The default format is shown below:
    /// <source-id>::<msg-level>::<timestamp>:: <message>
    /// For example:
    /// FOO::INFO::2016/04/01 23:17:12.321:: Here is my log message
    /// </summary>
    public class DefaultFormatter : IFormatter
    {
        public const string DEFAULT_RECORD_FORMAT = "{0}::{1}::{2}:: {3}";
        public const string DEFAULT_TIME_FORMAT = "yyyy/MM/dd HH:mm:ss.fff";

        /// <summary>
        /// Formatted level of length 5.
        /// </summary>
        public static string FormatLevel(Level lvl_)
        {
            switch (lvl_)
            {
                // TRACE shares the DEBUG label, so the two levels cannot be told apart in this
                // output.
                case Level.TRACE:
                case Level.DEBUG: return "DEBUG";
                case Level.INFO: return "INFO ";
                case Level.WARNING: return "WARN ";
                case Level.ERROR: return "ERROR";
                case Level.FATAL: return "FATAL";
            }

            // There should never be this output
            return "     ";
        }

        public string Format(LogRecord record_)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                DEFAULT_RECORD_FORMAT,
                record_.Source,
                FormatLevel(record_.Level),
                record_.Timestamp.ToString(DEFAULT_TIME_FORMAT, CultureInfo.InvariantCulture),
                record_.Message
            );
        }
    }
}
