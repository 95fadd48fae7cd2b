using System.Globalization;

namespace TALMEVIO.Logging.Internal.Formatter
{
    /// <summary>
    /// Produces the format:
    /// <timestamp> <source-id+level> <message>
    /// For example:
    /// 01 Apr 2016 15:23:12.551 12345678T Here is my log message
    /// </summary>
    public class EventFormatter : IFormatter
    {
        public const string TimestampFormat = "dd MMM yyyy HH:mm:ss.fff";

        /// <summary>
        /// Formats the given LogLevel into a single character visual indicator.
        /// </summary>
        /// <param name="lvl_">Log level.</param>
        /// <returns>Single character visual indicator of LogLevel.</returns>
        public static char FormatLevel(Level lvl_)
        {
            switch (lvl_)
            {
                // FATAL uses 'A' because 'F' is not used here.
                case Level.TRACE: return 'T';
                case Level.DEBUG: return 'D';
                case Level.INFO: return 'I';
                case Level.WARNING: return 'W';
                case Level.ERROR: return 'E';
                case Level.FATAL: return 'A';
            }

            return ' '; // Unknown
        }

        public string Format(LogRecord record_)
        {
            string time = record_.Timestamp.ToString(TimestampFormat, CultureInfo.InvariantCulture);

            // The event ID is printed as eight hex digits, so -1 becomes FFFFFFFF.
            string eventId = record_.EventId.ToString("X8", CultureInfo.InvariantCulture);
            char level = FormatLevel(record_.Level);

            return $"{time} {eventId}{level} {record_.Message}";
        }
    }
}
