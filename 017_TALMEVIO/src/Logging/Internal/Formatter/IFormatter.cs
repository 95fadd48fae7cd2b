/*
 * Turns a single log record into its output string.
 */
namespace TALMEVIO.Logging.Internal.Formatter
{
    public interface IFormatter
    {
        string Format(LogRecord record_);
    }
}
