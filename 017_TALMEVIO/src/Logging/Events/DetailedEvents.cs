using System;

namespace TALMEVIO.Logging.Events
{
    /// <summary>
    /// Represents an event that contains additional details
    /// to provide more context within the generic event bus system.
    /// </summary>
    /// <typeparam name="TDetails">Type of the Details object.</typeparam>
    public class DetailedEvent<TDetails> : IDetailedEvent<TDetails>
    {
        public DetailedEvent(IDetailedEventMessage<TDetails> eventMessage, TDetails details)
        {
            // Both references are stored as given, with no null check.
            EventMessage = eventMessage;
            Details = details;
        }

        public IDetailedEventMessage<TDetails> EventMessage { get; }

        public TDetails Details { get; }
    }

    /// <summary>
    /// Represents an event message that contains additional details
    /// to provide more context. This is the entry point for creating event instances
    /// via its extension methods, e.g. WithDetails.
    /// </summary>
    /// <typeparam name="TDetails">Type of the Details to be provided.</typeparam>
    public class DetailedEventMessage<TDetails> : EventMessage, IDetailedEventMessage<TDetails>
    {
        public DetailedEventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string systemAction = EventMessage.NoAction,
            string requiredAction = EventMessage.NoAction
        ) : base(registry, level, eventId, message, messageMeaning, systemAction, requiredAction)
        {
        }
    }


    /// <summary>
    /// Represents an event message that contains additional details
    /// to provide more context. This is the entry point for creating event instances
    /// via its extension methods, e.g. WithDetails.
    /// </summary>
    /// <typeparam name="TArg1">Type of the argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TDetails">Type of the Details to be provided.</typeparam>
    public class DetailedEventMessage<TArg1, TDetails> : EventMessage<TArg1>, IDetailedEventMessage<TDetails>
    {
        public DetailedEventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string arg1Meaning,
            string systemAction = EventMessage.NoAction,
            string requiredAction = EventMessage.NoAction
        ) : base(registry, level, eventId, message, messageMeaning, arg1Meaning, systemAction, requiredAction)
        {
        }
    }


    /// <summary>
    /// Represents an event message that contains additional details
    /// to provide more context. This is the entry point for creating event instances
    /// via its extension methods, e.g. WithDetails.
    /// </summary>
    /// <typeparam name="TArg1">Type of the first argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg2">Type of the second argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TDetails">Type of the Details to be provided.</typeparam>
    public class DetailedEventMessage<TArg1, TArg2, TDetails> : 
        EventMessage<TArg1, TArg2>, IDetailedEventMessage<TDetails>
    {
        public DetailedEventMessage(
            IEventMessageRegistry registry,
            Level level,
            int eventId,
            string message,
            string messageMeaning,
            string arg1Meaning,
            string arg2Meaning,
            string systemAction = EventMessage.NoAction,
            string requiredAction = EventMessage.NoAction
        ) : base(registry, level, eventId, message, messageMeaning, arg1Meaning, arg2Meaning, systemAction, requiredAction)
        {
        }
    }


    /// <summary>
    /// Represents an event message that contains additional details
    /// to provide more context. This is the entry point for creating event instances
    /// via its extension methods, e.g. WithDetails.
    /// </summary>
    /// <typeparam name="TArg1">Type of the first argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg2">Type of the second argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg3">Type of the third argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TDetails">Type of the Details to be provided.</typeparam>
    public class DetailedEventMessage<TArg1, TArg2, TArg3, TDetails> :
        EventMessage<TArg1, TArg2, TArg3>, IDetailedEventMessage<TDetails>
    {
        public DetailedEventMessage(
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
        ) : base(registry, level, eventId, message, messageMeaning, arg1Meaning, arg2Meaning, arg3Meaning, systemAction, requiredAction)
        {
        }
    }


    /// <summary>
    /// Represents an event message that contains additional details
    /// to provide more context. This is the entry point for creating event instances
    /// via its extension methods, e.g. WithDetails.
    /// </summary>
    /// <typeparam name="TArg1">Type of the first argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg2">Type of the second argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg3">Type of the third argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TArg4">Type of the fourth argument to be passed to the message template 
    /// and its meaning in that context.</typeparam>
    /// <typeparam name="TDetails">Type of the Details to be provided.</typeparam>
    public class DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TDetails> :
        EventMessage<TArg1, TArg2, TArg3, TArg4>, IDetailedEventMessage<TDetails>
    {
        public DetailedEventMessage(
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
        ) : base(registry, level, eventId, message, messageMeaning, arg1Meaning, arg2Meaning, arg3Meaning, arg4Meaning, systemAction, requiredAction)
        {
        }
    }


    /// <summary>
    /// Represents an event message that contains additional details
    /// to provide more context. This is the entry point for creating event instances
    /// via its extension methods, e.g. WithDetails.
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
    /// <typeparam name="TDetails">Type of the Details to be provided.</typeparam>
    public class DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TDetails> :
        EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5>, IDetailedEventMessage<TDetails>
    {
        public DetailedEventMessage(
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
        ) : base(registry, level, eventId, message, messageMeaning, arg1Meaning, arg2Meaning, arg3Meaning, arg4Meaning, arg5Meaning, systemAction, requiredAction)
        {
        }
    }


    /// <summary>
    /// Represents an event message that contains additional details
    /// to provide more context. This is the entry point for creating event instances
    /// via its extension methods, e.g. WithDetails.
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
    /// <typeparam name="TDetails">Type of the Details to be provided.</typeparam>
    public class DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TDetails> :
        EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6>, IDetailedEventMessage<TDetails>
    {
        public DetailedEventMessage(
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
        ) : base(registry, level, eventId, message, messageMeaning, arg1Meaning, arg2Meaning, arg3Meaning, arg4Meaning, arg5Meaning, arg6Meaning, systemAction, requiredAction)
        {
        }
    }


    /// <summary>
    /// Represents an event message that contains additional details
    /// to provide more context. This is the entry point for creating event instances
    /// via its extension methods, e.g. WithDetails.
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
    /// <typeparam name="TDetails">Type of the Details to be provided.</typeparam>
    public class DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TDetails> :
        EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7>, IDetailedEventMessage<TDetails>
    {
        public DetailedEventMessage(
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
        ) : base(registry, level, eventId, message, messageMeaning, arg1Meaning, arg2Meaning, arg3Meaning, arg4Meaning, arg5Meaning, arg6Meaning, arg7Meaning, systemAction, requiredAction)
        {
        }
    }


    /// <summary>
    /// Represents an event message that contains additional details
    /// to provide more context. This is the entry point for creating event instances
    /// via its extension methods, e.g. WithDetails.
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
    /// <typeparam name="TDetails">Type of the Details to be provided.</typeparam>
    public class DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8, TDetails> :
        EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8>, IDetailedEventMessage<TDetails>
    {
        public DetailedEventMessage(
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
        ) : base(registry, level, eventId, message, messageMeaning, arg1Meaning, arg2Meaning, arg3Meaning, arg4Meaning, arg5Meaning, arg6Meaning, arg7Meaning, arg8Meaning, systemAction, requiredAction)
        {
        }
    }


    /// <summary>
    /// Allows creation of an event instance with the ability to provide details.
    /// </summary>
    public static class DetailedEventMessageExtensions
    {
        public static DetailedEvent<TDetails> WithDetails<TDetails>(
            this DetailedEventMessage<TDetails> eventMessage,
            TDetails details
        )
        {
            // All overloads wrap the message in the same non-generic-argument DetailedEvent, so a
            // handler sees only TDetails, not the argument types.
            return new DetailedEvent<TDetails>(eventMessage, details);
        }

        public static DetailedEvent<TDetails> WithDetails<TArg1, TDetails>(
            this DetailedEventMessage<TArg1, TDetails> eventMessage,
            TDetails details
        )
        {
            return new DetailedEvent<TDetails>(eventMessage, details);
        }

        public static DetailedEvent<TDetails> WithDetails<TArg1, TArg2, TDetails>(
            this DetailedEventMessage<TArg1, TArg2, TDetails> eventMessage,
            TDetails details
        )
        {
            return new DetailedEvent<TDetails>(eventMessage, details);
        }

        public static DetailedEvent<TDetails> WithDetails<TArg1, TArg2, TArg3, TDetails>(
            this DetailedEventMessage<TArg1, TArg2, TArg3, TDetails> eventMessage,
            TDetails details
        )
        {
            return new DetailedEvent<TDetails>(eventMessage, details);
        }

        public static DetailedEvent<TDetails> WithDetails<TArg1, TArg2, TArg3, TArg4, TDetails>(
            this DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TDetails> eventMessage,
            TDetails details
        )
        {
            return new DetailedEvent<TDetails>(eventMessage, details);
        }

        public static DetailedEvent<TDetails> WithDetails<TArg1, TArg2, TArg3, TArg4, TArg5, TDetails>(
            this DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TDetails> eventMessage,
            TDetails details
        )
        {
            return new DetailedEvent<TDetails>(eventMessage, details);
        }

        public static DetailedEvent<TDetails> WithDetails<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TDetails>(
            this DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TDetails> eventMessage,
            TDetails details
        )
        {
            return new DetailedEvent<TDetails>(eventMessage, details);
        }

        public static DetailedEvent<TDetails> WithDetails<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TDetails>(
            this DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TDetails> eventMessage,
            TDetails details
        )
        {
            return new DetailedEvent<TDetails>(eventMessage, details);
        }

        public static DetailedEvent<TDetails> WithDetails<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8, TDetails>(
            this DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8, TDetails> eventMessage,
            TDetails details
        )
        {
            return new DetailedEvent<TDetails>(eventMessage, details);
        }
    }
}
