namespace TALMEVIO.Logging.Internal.Formatter
{
    /// <summary>
    /// Just returns the message.
    /// </summary>
    public class MessageOnlyFormatter : IFormatter
    {
        public string Format(LogRecord record_)
        {
            return record_.Message;
        }
    }
}
