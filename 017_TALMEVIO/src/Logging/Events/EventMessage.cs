using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace TALMEVIO.Logging.Events
{
    /// <summary>
    /// Event message abstract class.
    /// </summary>
    public abstract class BaseEventMessage : IEventMessage
    {
        protected BaseEventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            IEnumerable<string> argumentMeanings,
            string messageMeaning,
            string systemAction,
            string requiredAction,
            int argCount
        )
        {
            // A registry is required because every message registers itself on construction.
            ArgumentNullException.ThrowIfNull(registry, nameof(registry));

            Level = level;
            EventId = eventId;
            Message = message;
            MessageMeaning = messageMeaning;
            SystemAction = systemAction;
            RequiredAction = requiredAction;
            // The meanings are copied into a new list so later changes to the caller's sequence do
            // not affect the message.
            ArgumentMeanings = argumentMeanings != null ? new List<string>(argumentMeanings) : null;

            // Validation throws before registration, so an invalid message is never left in the
            // registry.
            Validate(argCount);

            // CAUTION: Make sure we get through validation and registry before
            // publishing the event to avoid exceptions while the registry is locked.
            // This message and its EventId will now be visible
            // to the world when publishing an event.
            registry.Register(this);
        }

        private void Validate(int argCount)
        {
            // Make sure we can format the message
            if (argCount != 0)
            {
                try
                {
                    // Formatting with argCount empty strings fails if the template refers to an
                    // index at or above argCount, for example {2} with two arguments.
                    string.Format(CultureInfo.InvariantCulture, Message, Enumerable.Repeat(string.Empty, argCount).ToArray());
                }
                catch(Exception ex)
                {
                    throw new ArgumentException($"Invalid message format for event ID {EventId}", ex);
                }
            }

            int meaningCount = 0;
            if (ArgumentMeanings != null)
            {
                meaningCount = ArgumentMeanings.Count();
            }

            // A null meanings list counts as zero, which matches only a message with no arguments.
            if (meaningCount != argCount)
            {
                throw new ArgumentException(
                    $"# of argument meanings ({meaningCount}) does not match number of "
                    + $"arguments ({argCount}) for event ID {EventId}"
                );
            }
        }


        public Level Level { get; }
        public int EventId { get; }
        public string Message { get; }
        public string MessageMeaning { get; }
        public string SystemAction { get; }
        public string RequiredAction { get; }
        public IEnumerable<string> ArgumentMeanings { get; }

        public override string ToString() => $"{EventId} - {Message}";
    }


    /// <summary>
    /// This represents an event message. An instance of this class MUST be global
    /// with a unique event ID and unique message. Ideally these messages
    /// are created in a single location for maintainability and avoidance of
    /// ID conflicts due to being globally defined.
    /// </summary>
    public class EventMessage : BaseEventMessage
    {
        /// <summary>
        /// These constants are used as parameter defaults in every constructor, so changing them
        /// changes all messages that rely on the defaults.
        /// </summary>
        public const string NoAction = "None.";
        public const string NoMessageMeaning = "Unspecified.";
        public const int UnknownEventId = -1;

        public EventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string systemAction = NoAction,
            string requiredAction = NoAction
        ) : base(registry, level, eventId, message, null, messageMeaning, systemAction, requiredAction, 0)
        {
        }

        /// <summary>
        /// Gets a reference to the message.
        /// </summary>
        /// <param name="exception">Optional exception to be logged with this message.</param>
        public FormattedEventMessage GetFormatted(Exception exception = null)
        {
            return new FormattedEventMessage(this, Message, exception);
        }
    }
}
