using System.Globalization;
using System.Text;
using TALMEVIO.Logging.Events;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.Logging;

/// <summary>
/// Logging helper methods to make it easier to start logging using a <see cref="BaseEventMessage"/>.
/// </summary>
public static class EventMessageExtensions
{
    /// <summary>
    /// Placeholder text used in place of a null message template. This is a public const, so C#
    /// copies its value into other assemblies that reference it when they are compiled. Those
    /// assemblies keep the old text after a change here until they are rebuilt.
    /// </summary>
    public const string NullString = "(null)";

    /// <summary>
    /// Adds a <see cref="FormattedEventMessage"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the event message.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="formattedEventMessage"></param>
    public static void LogEvent(this Microsoft.Extensions.Logging.ILogger logger, FormattedEventMessage formattedEventMessage)
    {
        // The message text has already been built, so the formatter returns FormattedMessage as it
        // is. It does not call FormatMessageAndException, so an exception held by the
        // FormattedEventMessage is passed to the logger but not appended to the text. The level
        // and event id come from the wrapped EventMessage, not from this object.
        logger.Log(LogLevelsMap.Map(formattedEventMessage.EventMessage.Level), formattedEventMessage.EventMessage.EventId, formattedEventMessage, formattedEventMessage.Exception, (state, ex) => state.FormattedMessage);
    }

    /// <summary>
    /// Adds a <see cref="FormattedEventMessage"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the event message.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="formattedEventMessage"></param>
    /// <param name="details"></param>
    public static void LogEvent<TDetails>(this Microsoft.Extensions.Logging.ILogger logger, FormattedEventMessage formattedEventMessage, TDetails details)
    {
        logger.Log(LogLevelsMap.Map(formattedEventMessage.EventMessage.Level), formattedEventMessage.EventMessage.EventId, new FormattedDetailedEventMessage<TDetails>(formattedEventMessage.EventMessage, formattedEventMessage.FormattedMessage, details, formattedEventMessage.Exception), formattedEventMessage.Exception, (state, ex) => state.FormattedMessage);
    }

    /// <summary>
    /// Adds an <see cref="EventMessage"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the event message.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="exception"></param>
    public static void LogEvent(this Microsoft.Extensions.Logging.ILogger logger, EventMessage eventMessage, Exception? exception = null)
    {
        // The event message itself is the log state, so providers get the same instance the caller
        // defined. Its template is used without string.Format, so braces in it are written
        // literally and never throw. When exception is null, only the message text is produced.
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage, exception, (state, ex) => FormatMessageAndException(state.Message, ex));
    }

    /// <summary>
    /// Adds an <see cref="DetailedEventMessage{TDetails}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="details"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TDetails>(this Microsoft.Extensions.Logging.ILogger logger, DetailedEventMessage<TDetails> eventMessage, TDetails details, Exception? exception = null)
    {
        // WithDetails attaches the details to the entry's state. The message has no arguments, so
        // the template is not passed through string.Format, and braces in it are written
        // literally.
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage.WithDetails(details), exception, (state, ex) => FormatMessageAndException(state.EventMessage.Message, ex));
    }

    /// <summary>
    /// Adds a <see cref="EventMessage{TArg1}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1>(this Microsoft.Extensions.Logging.ILogger logger, EventMessage<TArg1> eventMessage, TArg1 arg1, Exception? exception = null)
    {
        // The formatter lambda captures arg1 and fills it into the template only when the
        // formatter is invoked. Microsoft.Extensions.Logging calls it per provider when the entry
        // is written, so disabled levels cost no formatting. Because the argument is captured, a
        // mutable argument that changes before the formatter runs shows its later value.
        // string.Format uses the invariant culture, so numbers and dates do not change with the
        // machine's regional settings. The template must only use placeholder indexes below the
        // number of arguments, here only {0}. A higher index or an unbalanced brace makes
        // string.Format throw FormatException at write time, not at the call site. A null argument
        // is written as an empty string, not as NullString. The higher-arity overloads below
        // follow the same rule, with indexes 0 to n-1 for n arguments.
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage, exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.Message, arg1), ex));
    }

    /// <summary>
    /// Adds a <see cref="DetailedEventMessage{TArg1,TDetails}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging. 
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="details"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TDetails>(this Microsoft.Extensions.Logging.ILogger logger, DetailedEventMessage<TArg1, TDetails> eventMessage, TArg1 arg1, TDetails details, Exception? exception = null)
    {
        // The detailed variants pass the object returned by WithDetails as the log state, so
        // providers that read the state can see the details. The template is therefore read
        // through state.EventMessage.Message, not through state.Message. Argument formatting
        // follows the same invariant-culture and index rules as the plain variants.
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage.WithDetails(details), exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.EventMessage.Message, arg1), ex));
    }

    /// <summary>
    /// Adds a <see cref="EventMessage{TArg1,TArg2}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2>(this Microsoft.Extensions.Logging.ILogger logger, EventMessage<TArg1, TArg2> eventMessage, TArg1 arg1, TArg2 arg2, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage, exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.Message, arg1, arg2), ex));
    }

    /// <summary>
    /// Adds a <see cref="DetailedEventMessage{TArg1,TArg2,TDetails}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="details"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TDetails>(this Microsoft.Extensions.Logging.ILogger logger, DetailedEventMessage<TArg1, TArg2, TDetails> eventMessage, TArg1 arg1, TArg2 arg2, TDetails details, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage.WithDetails(details), exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.EventMessage.Message, arg1, arg2), ex));
    }

    /// <summary>
    /// Adds a <see cref="EventMessage{TArg1,TArg2,TArg3}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3>(this Microsoft.Extensions.Logging.ILogger logger, EventMessage<TArg1, TArg2, TArg3> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage, exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.Message, arg1, arg2, arg3), ex));
    }

    /// <summary>
    /// Adds a <see cref="DetailedEventMessage{TArg1,TArg2,TArg3,TDetails}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="details"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3, TDetails>(this Microsoft.Extensions.Logging.ILogger logger, DetailedEventMessage<TArg1, TArg2, TArg3, TDetails> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TDetails details, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage.WithDetails(details), exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.EventMessage.Message, arg1, arg2, arg3), ex));
    }

    /// <summary>
    /// Adds a <see cref="EventMessage{TArg1,TArg2,TArg3,TArg4}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="arg4"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3, TArg4>(this Microsoft.Extensions.Logging.ILogger logger, EventMessage<TArg1, TArg2, TArg3, TArg4> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage, exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.Message, arg1, arg2, arg3, arg4), ex));
    }

    /// <summary>
    /// Adds a <see cref="DetailedEventMessage{TArg1,TArg2,TArg3,TArg4,TDetails}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="arg4"></param>
    /// <param name="details"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TDetails>(this Microsoft.Extensions.Logging.ILogger logger, DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TDetails> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TDetails details, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage.WithDetails(details), exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.EventMessage.Message, arg1, arg2, arg3, arg4), ex));
    }

    /// <summary>
    /// Adds a <see cref="EventMessage{TArg1,TArg2,TArg3,TArg4,TArg5}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="arg4"></param>
    /// <param name="arg5"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5>(this Microsoft.Extensions.Logging.ILogger logger, EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage, exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.Message, arg1, arg2, arg3, arg4, arg5), ex));
    }

    /// <summary>
    /// Adds a <see cref="DetailedEventMessage{TArg1,TArg2,TArg3,TArg4,TArg5,TDetails}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="arg4"></param>
    /// <param name="arg5"></param>
    /// <param name="details"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TDetails>(this Microsoft.Extensions.Logging.ILogger logger, DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TDetails> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TDetails details, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage.WithDetails(details), exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.EventMessage.Message, arg1, arg2, arg3, arg4, arg5), ex));
    }

    /// <summary>
    /// Adds a <see cref="EventMessage{TArg1,TArg2,TArg3,TArg4,TArg5,TArg6}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="arg4"></param>
    /// <param name="arg5"></param>
    /// <param name="arg6"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6>(this Microsoft.Extensions.Logging.ILogger logger, EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage, exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.Message, arg1, arg2, arg3, arg4, arg5, arg6), ex));
    }

    /// <summary>
    /// Adds a <see cref="DetailedEventMessage{TArg1,TArg2,TArg3,TArg4,TArg5,TArg6,TDetails}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="arg4"></param>
    /// <param name="arg5"></param>
    /// <param name="arg6"></param>
    /// <param name="details"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TDetails>(this Microsoft.Extensions.Logging.ILogger logger, DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TDetails> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, TDetails details, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage.WithDetails(details), exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.EventMessage.Message, arg1, arg2, arg3, arg4, arg5, arg6), ex));
    }

    /// <summary>
    /// Adds a <see cref="EventMessage{TArg1,TArg2,TArg3,TArg4,TArg5,TArg6,TArg7}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="arg4"></param>
    /// <param name="arg5"></param>
    /// <param name="arg6"></param>
    /// <param name="arg7"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7>(this Microsoft.Extensions.Logging.ILogger logger, EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, TArg7 arg7, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage, exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.Message, arg1, arg2, arg3, arg4, arg5, arg6, arg7), ex));
    }

    /// <summary>
    /// Adds a <see cref="DetailedEventMessage{TArg1,TArg2,TArg3,TArg4,TArg5,TArg6,TArg7,TDetails}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="arg4"></param>
    /// <param name="arg5"></param>
    /// <param name="arg6"></param>
    /// <param name="arg7"></param>
    /// <param name="details"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TDetails>(this Microsoft.Extensions.Logging.ILogger logger, DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TDetails> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, TArg7 arg7, TDetails details, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage.WithDetails(details), exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.EventMessage.Message, arg1, arg2, arg3, arg4, arg5, arg6, arg7), ex));
    }

    /// <summary>
    /// Adds a <see cref="EventMessage{TArg1,TArg2,TArg3,TArg4,TArg5,TArg6,TArg7,TArg8}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="arg4"></param>
    /// <param name="arg5"></param>
    /// <param name="arg6"></param>
    /// <param name="arg7"></param>
    /// <param name="arg8"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8>(this Microsoft.Extensions.Logging.ILogger logger, EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, TArg7 arg7, TArg8 arg8, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage, exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.Message, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8), ex));
    }

    /// <summary>
    /// Adds a <see cref="DetailedEventMessage{TArg1,TArg2,TArg3,TArg4,TArg5,TArg6,TArg7,TArg8,TDetails}"/> log entry with the specified values.<br />
    /// By using this method, you can omit the type hint when specifying the message template. <br />
    /// This ensures the compiler can correctly parse the log message template, which is essential for source generation logging.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to write to.</param>
    /// <param name="eventMessage"></param>
    /// <param name="arg1"></param>
    /// <param name="arg2"></param>
    /// <param name="arg3"></param>
    /// <param name="arg4"></param>
    /// <param name="arg5"></param>
    /// <param name="arg6"></param>
    /// <param name="arg7"></param>
    /// <param name="arg8"></param>
    /// <param name="details"></param>
    /// <param name="exception"></param>
    public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8, TDetails>(this Microsoft.Extensions.Logging.ILogger logger, DetailedEventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8, TDetails> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, TArg7 arg7, TArg8 arg8, TDetails details, Exception? exception = null)
    {
        logger.Log(LogLevelsMap.Map(eventMessage.Level), eventMessage.EventId, eventMessage.WithDetails(details), exception, (state, ex) => FormatMessageAndException(string.Format(CultureInfo.InvariantCulture, state.EventMessage.Message, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8), ex));
    }

    /// <summary>
    /// Builds the text for every overload except the ones taking a FormattedEventMessage. The
    /// result is the message, then a line break, then the error's description when one is given.
    /// For example, message "Saved" with an InvalidOperationException gives "Saved",
    /// Environment.NewLine, and then the exception's ToString() output: its type, message, any
    /// inner exceptions and its stack trace. With no exception, the result is the message alone,
    /// with no trailing line break.
    /// </summary>
    private static string FormatMessageAndException(string? message, Exception? exception)
    {
        var logBuilder = new StringBuilder();
        // A null template becomes the text in NullString, so the formatter never returns null. An
        // empty template stays empty, and the result is then only the exception text, if there is
        // one.
        logBuilder.Append(message ?? NullString);

        if (exception != null)
        {
            // StringBuilder.Append(object) calls exception.ToString(), so the stack trace and
            // inner exceptions go into the text, not just Exception.Message. AppendLine comes
            // first so the exception text always starts on its own line. This appends the
            // exception even though the logger also receives it as a separate argument. A provider
            // that prints both will therefore show the exception twice.
            logBuilder.AppendLine().Append(exception);
        }

        return logBuilder.ToString();
    }
}
