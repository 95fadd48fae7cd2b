using System;
using TALMEVIO.Logging.Events;

namespace TALMEVIO.Logging
{
    /// <summary>
    /// Event logging on <see cref="ILogger"/> for events whose last argument is the exception: the
    /// exception passed as <c>exception</c> fills that argument of the message and is attached to
    /// the log record.
    /// </summary>
    public static class ExceptionEventMessageExtensions
    {
        public static void LogEvent(this ILogger logger, EventMessage<Exception> eventMessage, Exception exception)
        {
            logger.LogEvent<Exception>(eventMessage, exception, exception);
        }

        public static void LogEvent<TArg1>(this ILogger logger, EventMessage<TArg1, Exception> eventMessage, TArg1 arg1, Exception exception)
        {
            logger.LogEvent<TArg1, Exception>(eventMessage, arg1, exception, exception);
        }

        public static void LogEvent<TArg1, TArg2>(this ILogger logger, EventMessage<TArg1, TArg2, Exception> eventMessage, TArg1 arg1, TArg2 arg2, Exception exception)
        {
            logger.LogEvent<TArg1, TArg2, Exception>(eventMessage, arg1, arg2, exception, exception);
        }
    }
}
