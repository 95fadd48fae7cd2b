using System;
using System.Globalization;

namespace TALMEVIO.Logging.Events
{
    /// <summary>
    /// An event message whose template takes 1 argument, {0}. Like
    /// <see cref="EventMessage"/> it MUST be global with a unique event ID.
    /// </summary>
    /// <typeparam name="TArg1">Type of the argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    public class EventMessage<TArg1> : BaseEventMessage
    {
        public EventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string arg1Meaning,
            string systemAction = EventMessage.NoAction,
            string requiredAction = EventMessage.NoAction
        ) : base(registry, level, eventId, message, new[] { arg1Meaning }, messageMeaning, systemAction, requiredAction, 1)
        {
        }

        /// <summary>
        /// Fills the template with the arguments using the invariant culture.
        /// </summary>
        /// <param name="exception">Optional exception to be logged with this message.</param>
        public FormattedEventMessage GetFormatted(TArg1 arg1, Exception exception = null)
        {
            return new FormattedEventMessage(this, string.Format(CultureInfo.InvariantCulture, Message, arg1), exception);
        }
    }

    /// <summary>
    /// An event message whose template takes 2 arguments, {0} to {1}. Like
    /// <see cref="EventMessage"/> it MUST be global with a unique event ID.
    /// </summary>
    /// <typeparam name="TArg1">Type of the first argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg2">Type of the second argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    public class EventMessage<TArg1, TArg2> : BaseEventMessage
    {
        public EventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string arg1Meaning,
            string arg2Meaning,
            string systemAction = EventMessage.NoAction,
            string requiredAction = EventMessage.NoAction
        ) : base(registry, level, eventId, message, new[] { arg1Meaning, arg2Meaning }, messageMeaning, systemAction, requiredAction, 2)
        {
        }

        /// <summary>
        /// Fills the template with the arguments using the invariant culture.
        /// </summary>
        /// <param name="exception">Optional exception to be logged with this message.</param>
        public FormattedEventMessage GetFormatted(TArg1 arg1, TArg2 arg2, Exception exception = null)
        {
            return new FormattedEventMessage(this, string.Format(CultureInfo.InvariantCulture, Message, arg1, arg2), exception);
        }
    }

    /// <summary>
    /// An event message whose template takes 3 arguments, {0} to {2}. Like
    /// <see cref="EventMessage"/> it MUST be global with a unique event ID.
    /// </summary>
    /// <typeparam name="TArg1">Type of the first argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg2">Type of the second argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg3">Type of the third argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    public class EventMessage<TArg1, TArg2, TArg3> : BaseEventMessage
    {
        public EventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string arg1Meaning,
            string arg2Meaning,
            string arg3Meaning,
            string systemAction = EventMessage.NoAction,
            string requiredAction = EventMessage.NoAction
        ) : base(registry, level, eventId, message, new[] { arg1Meaning, arg2Meaning, arg3Meaning }, messageMeaning, systemAction, requiredAction, 3)
        {
        }

        /// <summary>
        /// Fills the template with the arguments using the invariant culture.
        /// </summary>
        /// <param name="exception">Optional exception to be logged with this message.</param>
        public FormattedEventMessage GetFormatted(TArg1 arg1, TArg2 arg2, TArg3 arg3, Exception exception = null)
        {
            return new FormattedEventMessage(this, string.Format(CultureInfo.InvariantCulture, Message, arg1, arg2, arg3), exception);
        }
    }

    /// <summary>
    /// An event message whose template takes 4 arguments, {0} to {3}. Like
    /// <see cref="EventMessage"/> it MUST be global with a unique event ID.
    /// </summary>
    /// <typeparam name="TArg1">Type of the first argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg2">Type of the second argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg3">Type of the third argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg4">Type of the fourth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    public class EventMessage<TArg1, TArg2, TArg3, TArg4> : BaseEventMessage
    {
        public EventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string arg1Meaning,
            string arg2Meaning,
            string arg3Meaning,
            string arg4Meaning,
            string systemAction = EventMessage.NoAction,
            string requiredAction = EventMessage.NoAction
        ) : base(registry, level, eventId, message, new[] { arg1Meaning, arg2Meaning, arg3Meaning, arg4Meaning }, messageMeaning, systemAction, requiredAction, 4)
        {
        }

        /// <summary>
        /// Fills the template with the arguments using the invariant culture.
        /// </summary>
        /// <param name="exception">Optional exception to be logged with this message.</param>
        public FormattedEventMessage GetFormatted(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, Exception exception = null)
        {
            return new FormattedEventMessage(this, string.Format(CultureInfo.InvariantCulture, Message, arg1, arg2, arg3, arg4), exception);
        }
    }

    /// <summary>
    /// An event message whose template takes 5 arguments, {0} to {4}. Like
    /// <see cref="EventMessage"/> it MUST be global with a unique event ID.
    /// </summary>
    /// <typeparam name="TArg1">Type of the first argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg2">Type of the second argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg3">Type of the third argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg4">Type of the fourth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg5">Type of the fifth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    public class EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5> : BaseEventMessage
    {
        public EventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string arg1Meaning,
            string arg2Meaning,
            string arg3Meaning,
            string arg4Meaning,
            string arg5Meaning,
            string systemAction = EventMessage.NoAction,
            string requiredAction = EventMessage.NoAction
        ) : base(registry, level, eventId, message, new[] { arg1Meaning, arg2Meaning, arg3Meaning, arg4Meaning, arg5Meaning }, messageMeaning, systemAction, requiredAction, 5)
        {
        }

        /// <summary>
        /// Fills the template with the arguments using the invariant culture.
        /// </summary>
        /// <param name="exception">Optional exception to be logged with this message.</param>
        public FormattedEventMessage GetFormatted(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, Exception exception = null)
        {
            return new FormattedEventMessage(this, string.Format(CultureInfo.InvariantCulture, Message, arg1, arg2, arg3, arg4, arg5), exception);
        }
    }

    /// <summary>
    /// An event message whose template takes 6 arguments, {0} to {5}. Like
    /// <see cref="EventMessage"/> it MUST be global with a unique event ID.
    /// </summary>
    /// <typeparam name="TArg1">Type of the first argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg2">Type of the second argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg3">Type of the third argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg4">Type of the fourth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg5">Type of the fifth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg6">Type of the sixth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    public class EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6> : BaseEventMessage
    {
        public EventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string arg1Meaning,
            string arg2Meaning,
            string arg3Meaning,
            string arg4Meaning,
            string arg5Meaning,
            string arg6Meaning,
            string systemAction = EventMessage.NoAction,
            string requiredAction = EventMessage.NoAction
        ) : base(registry, level, eventId, message, new[] { arg1Meaning, arg2Meaning, arg3Meaning, arg4Meaning, arg5Meaning, arg6Meaning }, messageMeaning, systemAction, requiredAction, 6)
        {
        }

        /// <summary>
        /// Fills the template with the arguments using the invariant culture.
        /// </summary>
        /// <param name="exception">Optional exception to be logged with this message.</param>
        public FormattedEventMessage GetFormatted(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, Exception exception = null)
        {
            return new FormattedEventMessage(this, string.Format(CultureInfo.InvariantCulture, Message, arg1, arg2, arg3, arg4, arg5, arg6), exception);
        }
    }

    /// <summary>
    /// An event message whose template takes 7 arguments, {0} to {6}. Like
    /// <see cref="EventMessage"/> it MUST be global with a unique event ID.
    /// </summary>
    /// <typeparam name="TArg1">Type of the first argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg2">Type of the second argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg3">Type of the third argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg4">Type of the fourth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg5">Type of the fifth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg6">Type of the sixth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg7">Type of the seventh argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    public class EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7> : BaseEventMessage
    {
        public EventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string arg1Meaning,
            string arg2Meaning,
            string arg3Meaning,
            string arg4Meaning,
            string arg5Meaning,
            string arg6Meaning,
            string arg7Meaning,
            string systemAction = EventMessage.NoAction,
            string requiredAction = EventMessage.NoAction
        ) : base(registry, level, eventId, message, new[] { arg1Meaning, arg2Meaning, arg3Meaning, arg4Meaning, arg5Meaning, arg6Meaning, arg7Meaning }, messageMeaning, systemAction, requiredAction, 7)
        {
        }

        /// <summary>
        /// Fills the template with the arguments using the invariant culture.
        /// </summary>
        /// <param name="exception">Optional exception to be logged with this message.</param>
        public FormattedEventMessage GetFormatted(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, TArg7 arg7, Exception exception = null)
        {
            return new FormattedEventMessage(this, string.Format(CultureInfo.InvariantCulture, Message, arg1, arg2, arg3, arg4, arg5, arg6, arg7), exception);
        }
    }

    /// <summary>
    /// An event message whose template takes 8 arguments, {0} to {7}. Like
    /// <see cref="EventMessage"/> it MUST be global with a unique event ID.
    /// </summary>
    /// <typeparam name="TArg1">Type of the first argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg2">Type of the second argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg3">Type of the third argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg4">Type of the fourth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg5">Type of the fifth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg6">Type of the sixth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg7">Type of the seventh argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg8">Type of the eighth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    public class EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8> : BaseEventMessage
    {
        public EventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string arg1Meaning,
            string arg2Meaning,
            string arg3Meaning,
            string arg4Meaning,
            string arg5Meaning,
            string arg6Meaning,
            string arg7Meaning,
            string arg8Meaning,
            string systemAction = EventMessage.NoAction,
            string requiredAction = EventMessage.NoAction
        ) : base(registry, level, eventId, message, new[] { arg1Meaning, arg2Meaning, arg3Meaning, arg4Meaning, arg5Meaning, arg6Meaning, arg7Meaning, arg8Meaning }, messageMeaning, systemAction, requiredAction, 8)
        {
        }

        /// <summary>
        /// Fills the template with the arguments using the invariant culture.
        /// </summary>
        /// <param name="exception">Optional exception to be logged with this message.</param>
        public FormattedEventMessage GetFormatted(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, TArg7 arg7, TArg8 arg8, Exception exception = null)
        {
            return new FormattedEventMessage(this, string.Format(CultureInfo.InvariantCulture, Message, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8), exception);
        }
    }
}
