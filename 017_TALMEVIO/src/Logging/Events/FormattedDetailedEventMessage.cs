using System;

namespace TALMEVIO.Logging.Events
{
    /// <summary>
    /// A formatted event message that also carries event-specific details.
    /// </summary>
    /// <typeparam name="TDetails">Type of the Details object.</typeparam>
    public class FormattedDetailedEventMessage<TDetails> : FormattedEventMessage
    {
        public FormattedDetailedEventMessage(IEventMessage eventMessage, string formattedMessage, TDetails details, Exception exception)
            : base(eventMessage, formattedMessage, exception)
        {
            Details = details;
        }

        public TDetails Details { get; }
    }
}
