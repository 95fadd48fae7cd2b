using System;

namespace TALMEVIO.Logging.Events
{
    /// <summary>
    /// An event message together with its final text, the template already filled with the
    /// arguments, and the exception to log with it.
    /// </summary>
    public class FormattedEventMessage
    {
        public FormattedEventMessage(IEventMessage eventMessage, string formattedMessage, Exception exception)
        {
            EventMessage = eventMessage;
            FormattedMessage = formattedMessage;
            Exception = exception;
        }

        /// <summary>
        /// Supplies the level and event ID.
        /// </summary>
        public IEventMessage EventMessage { get; }

        public string FormattedMessage { get; }

        public Exception Exception { get; }
    }
}
