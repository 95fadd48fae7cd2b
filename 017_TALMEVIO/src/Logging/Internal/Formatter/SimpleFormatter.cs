using System;
using System.Globalization;

namespace TALMEVIO.Logging.Internal.Formatter
{
    /// <summary>
    /// Formatter with a configurable record format ($1..$5 placeholders) and
    /// time format, falling back to the default format shown below:
    /// <source-id>::<msg-level>::<timestamp>:: <message>
    /// For example:
    /// FOO::INFO::2016/04/01 23:17:12.321:: Here is my log message
    /// </summary>
    public class SimpleFormatter : IFormatter
    {
        public string RecordFormat { get; private set; } = null;
        public string TimeFormat { get; private set; } = null;

        public SimpleFormatter(string format_, string timeFormat_)
        {
            if (!string.IsNullOrEmpty(format_))
            {
                // Get rid of the placeholder number and just use {0}
                // Also, have to escape {} characters first since we are
                // going to use them for formatting.
                RecordFormat = format_.
                    Replace("{", "{{").
                    Replace("}", "}}").
                    Replace("$1", "{0}").
                    Replace("$2", "{1}").
                    Replace("$3", "{2}").
                    Replace("$4", "{3}").
                    Replace("$5", "{4}");
            }

            if (!string.IsNullOrEmpty(timeFormat_))
            {
                TimeFormat = timeFormat_;
            }

            RecordFormat = RecordFormat ?? DefaultFormatter.DEFAULT_RECORD_FORMAT;
            TimeFormat = TimeFormat ?? DefaultFormatter.DEFAULT_TIME_FORMAT;

            try
            {
                // A trial format with a test record checks the two format strings once, so bad
                // settings surface here instead of on every record.
                Format(new LogRecord() {
                    Level = Level.TRACE,
                    EventId = 0,
                    Message = "TEST",
                    Source = "TEST",
                    Timestamp = DateTime.Now
                });
            }
            catch (Exception )
            {
                Console.WriteLine("Invalid SimpleFormatter - Either RecordFormat or TimeFormat are invalid!");
                // Both formats are reset together, even if only one of them was invalid.
                RecordFormat = DefaultFormatter.DEFAULT_RECORD_FORMAT;
                TimeFormat = DefaultFormatter.DEFAULT_TIME_FORMAT;
            }
        }

        public string Format(LogRecord record_)
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                RecordFormat,
                record_.Source,
                DefaultFormatter.FormatLevel(record_.Level),
                record_.Timestamp.ToString(TimeFormat, CultureInfo.InvariantCulture),
                record_.Message,
                record_.EventId
            );
        }
    }
}
