using System;
using System.Globalization;
using TALMEVIO.Logging.Events;

namespace TALMEVIO.Logging
{
    /// <summary>
    /// Level shortcuts and event logging on <see cref="ILogger"/>. Plain messages are logged with
    /// <see cref="EventMessage.UnknownEventId"/>.
    /// </summary>
    public static class ILoggerExtensions
    {
        /// <summary>
        /// Checks if trace logging is enabled for this logger.
        /// </summary>
        public static bool IsTraceEnabled(this ILogger logger_)
        {
            return logger_.IsEnabled(Level.TRACE);
        }

        /// <summary>
        /// Checks if debug logging is enabled for this logger.
        /// </summary>
        public static bool IsDebugEnabled(this ILogger logger_)
        {
            return logger_.IsEnabled(Level.DEBUG);
        }

        /// <summary>
        /// Checks if info logging is enabled for this logger.
        /// </summary>
        public static bool IsInfoEnabled(this ILogger logger_)
        {
            return logger_.IsEnabled(Level.INFO);
        }

        /// <summary>
        /// Checks if warn logging is enabled for this logger.
        /// </summary>
        public static bool IsWarnEnabled(this ILogger logger_)
        {
            return logger_.IsEnabled(Level.WARNING);
        }

        /// <summary>
        /// Checks if error logging is enabled for this logger.
        /// </summary>
        public static bool IsErrorEnabled(this ILogger logger_)
        {
            return logger_.IsEnabled(Level.ERROR);
        }

        /// <summary>
        /// Checks if fatal logging is enabled for this logger.
        /// </summary>
        public static bool IsFatalEnabled(this ILogger logger_)
        {
            return logger_.IsEnabled(Level.FATAL);
        }

        /// <summary>
        /// Logs a message of the trace level; null is written as "(null)".
        /// </summary>
        public static void Trace(this ILogger logger_, object message_)
        {
            logger_.Log(Level.TRACE, EventMessage.UnknownEventId, message_, null, FormatObject);
        }

        /// <summary>
        /// Logs a message of the trace level; the delegate is only called when the level is enabled.
        /// </summary>
        public static void Trace(this ILogger logger_, Func<string> delegate_)
        {
            if (logger_.IsEnabled(Level.TRACE))
            {
                logger_.Log(Level.TRACE, EventMessage.UnknownEventId, delegate_(), null, FormatObject);
            }
        }

        /// <summary>
        /// Logs a message of the debug level; null is written as "(null)".
        /// </summary>
        public static void Debug(this ILogger logger_, object message_)
        {
            logger_.Log(Level.DEBUG, EventMessage.UnknownEventId, message_, null, FormatObject);
        }

        /// <summary>
        /// Logs a message of the debug level; the delegate is only called when the level is enabled.
        /// </summary>
        public static void Debug(this ILogger logger_, Func<string> delegate_)
        {
            if (logger_.IsEnabled(Level.DEBUG))
            {
                logger_.Log(Level.DEBUG, EventMessage.UnknownEventId, delegate_(), null, FormatObject);
            }
        }

        /// <summary>
        /// Logs a message of the info level; null is written as "(null)".
        /// </summary>
        public static void Info(this ILogger logger_, object message_)
        {
            logger_.Log(Level.INFO, EventMessage.UnknownEventId, message_, null, FormatObject);
        }

        /// <summary>
        /// Logs a message of the info level; the delegate is only called when the level is enabled.
        /// </summary>
        public static void Info(this ILogger logger_, Func<string> delegate_)
        {
            if (logger_.IsEnabled(Level.INFO))
            {
                logger_.Log(Level.INFO, EventMessage.UnknownEventId, delegate_(), null, FormatObject);
            }
        }

        /// <summary>
        /// Logs a message of the warn level; null is written as "(null)".
        /// </summary>
        public static void Warn(this ILogger logger_, object message_)
        {
            logger_.Log(Level.WARNING, EventMessage.UnknownEventId, message_, null, FormatObject);
        }

        /// <summary>
        /// Logs a message of the warn level; the delegate is only called when the level is enabled.
        /// </summary>
        public static void Warn(this ILogger logger_, Func<string> delegate_)
        {
            if (logger_.IsEnabled(Level.WARNING))
            {
                logger_.Log(Level.WARNING, EventMessage.UnknownEventId, delegate_(), null, FormatObject);
            }
        }

        /// <summary>
        /// Logs a message of the error level; null is written as "(null)".
        /// </summary>
        public static void Error(this ILogger logger_, object message_)
        {
            logger_.Log(Level.ERROR, EventMessage.UnknownEventId, message_, null, FormatObject);
        }

        /// <summary>
        /// Logs a message of the error level; the delegate is only called when the level is enabled.
        /// </summary>
        public static void Error(this ILogger logger_, Func<string> delegate_)
        {
            if (logger_.IsEnabled(Level.ERROR))
            {
                logger_.Log(Level.ERROR, EventMessage.UnknownEventId, delegate_(), null, FormatObject);
            }
        }

        /// <summary>
        /// Logs a message of the fatal level; null is written as "(null)".
        /// </summary>
        public static void Fatal(this ILogger logger_, object message_)
        {
            logger_.Log(Level.FATAL, EventMessage.UnknownEventId, message_, null, FormatObject);
        }

        /// <summary>
        /// Logs a message of the fatal level; the delegate is only called when the level is enabled.
        /// </summary>
        public static void Fatal(this ILogger logger_, Func<string> delegate_)
        {
            if (logger_.IsEnabled(Level.FATAL))
            {
                logger_.Log(Level.FATAL, EventMessage.UnknownEventId, delegate_(), null, FormatObject);
            }
        }

        /// <summary>
        /// Logs the event's message text as it is.
        /// </summary>
        public static void LogEvent(this ILogger logger, EventMessage eventMessage, Exception exception = null)
        {
            logger.Log(eventMessage.Level, eventMessage.EventId, eventMessage.Message, exception, (string state, Exception ex) => state);
        }

        /// <summary>
        /// The template is filled with the invariant culture, as in <see cref="Log.LogEvent{TArg1}"/>.
        /// </summary>
        public static void LogEvent<TArg1>(this ILogger logger, EventMessage<TArg1> eventMessage, TArg1 arg1, Exception exception = null)
        {
            logger.Log(eventMessage.Level, eventMessage.EventId, string.Format(CultureInfo.InvariantCulture, eventMessage.Message, arg1), exception, (string state, Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2>(this ILogger logger, EventMessage<TArg1, TArg2> eventMessage, TArg1 arg1, TArg2 arg2, Exception exception = null)
        {
            logger.Log(eventMessage.Level, eventMessage.EventId, string.Format(CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2), exception, (string state, Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3>(this ILogger logger, EventMessage<TArg1, TArg2, TArg3> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, Exception exception = null)
        {
            logger.Log(eventMessage.Level, eventMessage.EventId, string.Format(CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3), exception, (string state, Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3, TArg4>(this ILogger logger, EventMessage<TArg1, TArg2, TArg3, TArg4> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, Exception exception = null)
        {
            logger.Log(eventMessage.Level, eventMessage.EventId, string.Format(CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3, arg4), exception, (string state, Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5>(this ILogger logger, EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, Exception exception = null)
        {
            logger.Log(eventMessage.Level, eventMessage.EventId, string.Format(CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3, arg4, arg5), exception, (string state, Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6>(this ILogger logger, EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, Exception exception = null)
        {
            logger.Log(eventMessage.Level, eventMessage.EventId, string.Format(CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3, arg4, arg5, arg6), exception, (string state, Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7>(this ILogger logger, EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, TArg7 arg7, Exception exception = null)
        {
            logger.Log(eventMessage.Level, eventMessage.EventId, string.Format(CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3, arg4, arg5, arg6, arg7), exception, (string state, Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8>(this ILogger logger, EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, TArg7 arg7, TArg8 arg8, Exception exception = null)
        {
            logger.Log(eventMessage.Level, eventMessage.EventId, string.Format(CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8), exception, (string state, Exception ex) => state);
        }

        private static string FormatObject(object state, Exception exception)
        {
            return state?.ToString() ?? Internal.InternalLogger.NullValue;
        }
    }
}
