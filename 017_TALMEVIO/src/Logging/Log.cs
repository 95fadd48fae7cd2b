using TALMEVIO.Logging.Events;
using TALMEVIO.Logging.Internal;
using TALMEVIO.Logging.Internal.Handler;
using TALMEVIO.Logging.Internal.Handler.Properties;
using TALMEVIO.Logging.Internal.Formatter;
using System.Globalization;


namespace TALMEVIO.Logging
{
    #region log

    /// <summary>
    /// Process-wide entry point. Every static member resolves the lazily created instance, so the
    /// first call fixes which provider is used until Shutdown or a forced UseProvider.
    /// </summary>
    public sealed class Log
    {

        #region instance

        /// <summary>
        /// Allows non-default logger provider to be installed.
        /// </summary>
        /// <param name="provider_">The provider to use for log creation.</param>
        /// <param name="force_">Set to true to replace an exist log provider.</param>
        public static void UseProvider(ILogProvider provider_, bool force_ = false)
        {
            // The check for an existing instance and the provider swap happen under the same lock
            // that Instance uses, so a concurrent first access cannot build a log from a
            // half-replaced provider.
            lock (_sync)
            {
                if (_instance != null)
                {
                    if (!force_)
                    {
                        throw new System.InvalidOperationException("An existing log provider is already in use. To replace an existing log provider, the force_ argument must be specified.");
                    }
                    // Shutdown clears the current instance, so the next access rebuilds it lazily
                    // from the new provider.
                    Shutdown();
                }
                // Installing a provider before first use does not create an instance. Creation is
                // deferred to the next access.
                _provider = provider_;
            }
        }
        /// <summary>
        /// The log class is designed to be a singleton, however rather than using singleton access we
        /// want to allow tests to install new log providers. To support this we store each log as an
        /// instance for a lazy instead of as singleton using a static constructor. When a different provider
        /// is installed, shutdown is called on the instance and it's again initialized lazily.
        /// </summary>
        private static Log Instance
        {
            get
            {
                // Double-checked locking. The unlocked read relies on _instance being volatile,
                // and the second check inside the lock stops two threads from both creating a log.
                if (_instance == null)
                {
                    lock (_sync)
                    {
                        if (_instance == null)
                        {
                            ILogProvider provider = _provider;
                            if (provider == null)
                            {
                                // With no provider installed, the default provider is used.
                                // _provider itself stays null, so a later UseProvider without
                                // force still succeeds after a Shutdown.
                                provider = new DefaultLogProvider();
                            }
                            _instance = new Log(provider.GetLoggerFactory());
                        }
                    }
                }
                return _instance;
            }
        }

        #endregion

        #region constructor

        /// <summary>
        /// The default constructor for logger.
        /// </summary>
        /// <param name="factory_">An instance of ILoggerFactory interface.</param>
        private Log(ILoggerFactory factory_)
        {
            _factory = factory_;
            // The global logger is cached once per instance. The static level and logging methods
            // below always act on this logger, never on named loggers.
            _globalLogger = _factory.GetGlobalLogger();
        }

        #endregion

        #region static methods

        /// <summary>
        /// In this particular case, logger provider will possibly return an instance of ILoggerFactory;
        /// therefore, we return the logger property of the instance.
        /// </summary>
        /// <returns></returns>
        public static ILoggerFactory GetLoggerFactory()
        {
            return Instance._factory;
        }
        /// <summary>
        /// Returns the global logger instance.
        /// </summary>
        /// <returns></returns>
        public static ILogger GetGlobalLogger()
        {
            return Instance._globalLogger;
        }
        /// <summary>
        /// Shuts the logger provider down.
        /// </summary>
        public static void Shutdown()
        {
            lock (_sync)
            {
                if (_instance != null)
                {
                    // An instance built from a provider whose factory is null is simply dropped,
                    // without a shutdown call.
                    if (_instance._factory != null)
                    {
                        _instance._factory.Shutdown();
                    }
                    _instance = null;
                }
            }
        }
        /// <summary>
        /// Sets the minimal log level for this log instance (not factory).
        /// Anything below this level will not be logged.
        /// </summary>
        /// <param name="level_">Level to be set.</param>
        public static void SetMinLogLevel(Level level_)
        {
            // This changes only the global logger's own level. Named loggers copied their parent's
            // level when they were created and keep that copy.
            Instance._globalLogger.MinLevel = level_;
        }
        /// <summary>
        /// Returns the minimal log level for this log instance.
        /// </summary>
        /// <returns></returns>
        public static Level GetMinLogLevel()
        {
            return Instance._globalLogger.MinLevel;
        }
        /// <summary>
        /// Returns an instance of named logger.
        /// </summary>
        /// <param name="name_">Name of the logger.</param>
        /// <returns></returns>
        public static ILogger GetLogger(string name_)
        {
            return Instance._factory.GetLogger(name_);
        }
        /// <summary>
        /// Returns an instance of named logger.
        /// </summary>
        /// <param name="t_">Type whose full name is the name of the logger.</param>
        /// <returns></returns>
        public static ILogger GetLogger(System.Type t_)
        {
            // The logger name is the type's full name, so loggers for types in one namespace form
            // a dotted hierarchy, for example "A.B.C" under "A.B".
            return Instance._factory.GetLogger(t_);
        }
        /// <summary>
        /// Returns an instance of named logger.
        /// </summary>
        /// <typeparam name="T">Type whose full name is the name of the logger.</typeparam>
        /// <returns></returns>
        public static ILogger GetLogger<T>()
        {
            return Instance._factory.GetLogger(typeof(T));
        }
        /// <summary>
        /// Checks if the trace logging is enabled for this instance.
        /// </summary>
        /// <returns></returns>
        public static bool IsTraceEnabled()
        {
            return Instance._globalLogger.IsTraceEnabled();
        }
        /// <summary>
        /// Checks if the debug logging is enabled for this instance.
        /// </summary>
        /// <returns></returns>
        public static bool IsDebugEnabled()
        {
            return Instance._globalLogger.IsDebugEnabled();
        }
        /// <summary>
        /// Checks if the info logging is enabled for this instance.
        /// </summary>
        /// <returns></returns>
        public static bool IsInfoEnabled()
        {
            return Instance._globalLogger.IsInfoEnabled();
        }
        /// <summary>
        /// Checks if the warn logging is enabled for this instance.
        /// </summary>
        /// <returns></returns>
        public static bool IsWarnEnabled()
        {
            return Instance._globalLogger.IsWarnEnabled();
        }
        /// <summary>
        /// Checks if the error logging is enabled for this instance.
        /// </summary>
        /// <returns></returns>
        public static bool IsErrorEnabled()
        {
            return Instance._globalLogger.IsErrorEnabled();
        }
        /// <summary>
        /// Checks if the fatal logging is enabled for this instance.
        /// </summary>
        /// <returns></returns>
        public static bool IsFatalEnabled()
        {
            return Instance._globalLogger.IsFatalEnabled();
        }
        /// <summary>
        /// Logs a message of the trace level on this instance.
        /// </summary>
        /// <param name="message_">Message to be sent.</param>
        public static void Trace(object message_)
        {
            Instance._globalLogger.Trace(message_);
        }
        /// <summary>
        /// Logs a message of the debug level on this instance.
        /// </summary>
        /// <param name="message_">Message to be sent.</param>
        public static void Debug(object message_)
        {
            Instance._globalLogger.Debug(message_);
        }
        /// <summary>
        /// Logs a message of the info level on this instance.
        /// </summary>
        /// <param name="message_">Message to be sent.</param>
        public static void Info(object message_)
        {
            Instance._globalLogger.Info(message_);
        }
        /// <summary>
        /// Logs a message of the warn level on this instance.
        /// </summary>
        /// <param name="message_">Message to be sent.</param>
        public static void Warn(object message_)
        {
            Instance._globalLogger.Warn(message_);
        }
        /// <summary>
        /// Logs a message of the error level on this instance.
        /// </summary>
        /// <param name="message_">Message to be sent.</param>
        public static void Error(object message_)
        {
            Instance._globalLogger.Error(message_);
        }
        /// <summary>
        /// Logs a message of the fatal level on this instance.
        /// </summary>
        /// <param name="message_">Message to be sent.</param>
        public static void Fatal(object message_)
        {
            Instance._globalLogger.Fatal(message_);
        }
        /// <summary>
        /// Logs a message of the trace level on this instance, using
        /// a function to retrieve the text of the message.
        /// </summary>
        /// <param name="delegate_">Function to generate message on call back.</param>
        public static void Trace(System.Func<string> delegate_)
        {
            Instance._globalLogger.Trace(delegate_);
        }
        /// <summary>
        /// Logs a message of the debug level on this instance, using
        /// a function to retrieve the text of the message.
        /// </summary>
        /// <param name="delegate_">Function to generate message on call back.</param>
        public static void Debug(System.Func<string> delegate_)
        {
            Instance._globalLogger.Debug(delegate_);
        }
        /// <summary>
        /// Logs a message of the info level on this instance, using
        /// a function to retrieve the text of the message.
        /// </summary>
        /// <param name="delegate_">Function to generate message on call back.</param>
        public static void Info(System.Func<string> delegate_)
        {
            Instance._globalLogger.Info(delegate_);
        }
        /// <summary>
        /// Logs a message of the warn level on this instance, using
        /// a function to retrieve the text of the message.
        /// </summary>
        /// <param name="delegate_">Function to generate message on call back.</param>
        public static void Warn(System.Func<string> delegate_)
        {
            Instance._globalLogger.Warn(delegate_);
        }
        /// <summary>
        /// Logs a message of the error level on this instance, using
        /// a function to retrieve the text of the message.
        /// </summary>
        /// <param name="delegate_">Function to generate message on call back.</param>
        public static void Error(System.Func<string> delegate_)
        {
            Instance._globalLogger.Error(delegate_);
        }
        /// <summary>
        /// Logs a message of the fatal level on this instance, using
        /// a function to retrieve the text of the message.
        /// </summary>
        /// <param name="delegate_">Function to generate message on call back.</param>
        public static void Fatal(System.Func<string> delegate_)
        {
            Instance._globalLogger.Fatal(delegate_);
        }
        /// <summary>
        /// Parses a string as a log level.
        /// </summary>
        /// <param name="lvl_"></param>
        /// <returns></returns>
        public static Level ParseLevel(string lvl_)
        {
            // for null, we return the invalid level
            if (lvl_ == null)
            {
                return Level.INVALID;
            }
            // Matching ignores case, for example "WARNING" and "Warnings" both map to
            // Level.WARNING. ToLowerInvariant uses the invariant culture.
            switch (lvl_.ToLowerInvariant())
            // maps different name to different levels
            {
                // "all" maps to TRACE, which is treated as the lowest level that enables every
                // message.
                case "all":
                case "trace":
                    return Level.TRACE;
                case "debug":
                    return Level.DEBUG;
                case "info":
                    return Level.INFO;
                case "warn":
                case "warning":
                case "warnings":
                    return Level.WARNING;
                case "error":
                case "errors":
                    return Level.ERROR;
                case "fatal":
                    return Level.FATAL;
                case "off":
                    return Level.OFF;
                // Unknown text returns INVALID instead of throwing. Callers must check for INVALID
                // themselves.
                default:
                    return Level.INVALID;
            }
        }
        /// <summary>
        /// Set up a simple logging provider which logs to console.
        /// </summary>
        /// <returns>Returns the newly set up console handler.</returns>
        public static ConsoleHandler UseSimpleConsoleHandler(Level minLogLevel = Level.INFO, string name = "Console", IFormatter? formatter = null)
        {
            // Only the built-in factory can take a handler directly. Any other provider's factory
            // makes this throw before anything is changed.
            if (GetLoggerFactory() is not InternalLoggerFactory factory)
            {
                throw new System.InvalidOperationException("Cannot use a simple console handler for non-internal logger factories.");
            }
            // Both the global logger level and the handler level are set, because a record must
            // pass both filters to be written.
            SetMinLogLevel(minLogLevel);
            ConsoleHandler handler = new(new ConsoleProperties() { Name = name, AutoFlush = true, MinLogLevel = minLogLevel })
            {
                Formatter = formatter ?? new DefaultFormatter()
            };
            // The handler goes on the global logger, so records from named loggers reach it only
            // while their chain of parents keeps UseParentHandlers set.
            factory.AddHandler(handler);
            return handler;
        }

        /// <summary>
        /// The message is passed as already-final state, and the identity formatter stops the
        /// default formatter from appending the exception text to the message.
        /// </summary>
        public static void LogEvent(EventMessage eventMessage, System.Exception exception = null)
        {
            GetGlobalLogger().Log(eventMessage.Level, eventMessage.EventId, eventMessage.Message, exception, (string state, System.Exception ex) => state);
        }

        public static void LogEvent<TArg1>(EventMessage<TArg1> eventMessage, TArg1 arg1, System.Exception exception = null)
        {
            // Arguments are formatted with the invariant culture, so numbers and dates in event
            // text do not depend on the machine locale. A message whose placeholders exceed the
            // argument count throws FormatException.
            GetGlobalLogger().Log(eventMessage.Level, eventMessage.EventId, string.Format(System.Globalization.CultureInfo.InvariantCulture, eventMessage.Message, arg1), exception, (string state, System.Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2>(EventMessage<TArg1, TArg2> eventMessage, TArg1 arg1, TArg2 arg2, System.Exception exception = null)
        {
            GetGlobalLogger().Log(eventMessage.Level, eventMessage.EventId, string.Format(System.Globalization.CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2), exception, (string state, System.Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3>(EventMessage<TArg1, TArg2, TArg3> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, System.Exception exception = null)
        {
            GetGlobalLogger().Log(eventMessage.Level, eventMessage.EventId, string.Format(System.Globalization.CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3), exception, (string state, System.Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3, TArg4>(EventMessage<TArg1, TArg2, TArg3, TArg4> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, System.Exception exception = null)
        {
            GetGlobalLogger().Log(eventMessage.Level, eventMessage.EventId, string.Format(System.Globalization.CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3, arg4), exception, (string state, System.Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5>(EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, System.Exception exception = null)
        {
            GetGlobalLogger().Log(eventMessage.Level, eventMessage.EventId, string.Format(System.Globalization.CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3, arg4, arg5), exception, (string state, System.Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6>(EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, System.Exception exception = null)
        {
            GetGlobalLogger().Log(eventMessage.Level, eventMessage.EventId, string.Format(System.Globalization.CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3, arg4, arg5, arg6), exception, (string state, System.Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7>(EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, TArg7 arg7, System.Exception exception = null)
        {
            GetGlobalLogger().Log(eventMessage.Level, eventMessage.EventId, string.Format(System.Globalization.CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3, arg4, arg5, arg6, arg7), exception, (string state, System.Exception ex) => state);
        }

        public static void LogEvent<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8>(EventMessage<TArg1, TArg2, TArg3, TArg4, TArg5, TArg6, TArg7, TArg8> eventMessage, TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4, TArg5 arg5, TArg6 arg6, TArg7 arg7, TArg8 arg8, System.Exception exception = null)
        {
            GetGlobalLogger().Log(eventMessage.Level, eventMessage.EventId, string.Format(System.Globalization.CultureInfo.InvariantCulture, eventMessage.Message, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8), exception, (string state, System.Exception ex) => state);
        }

        #endregion

        #region variables

        /// <summary>
        /// An instance is designed to be a singleton per application.
        /// </summary>
        private static volatile Log _instance;

        /// <summary>
        /// Provider to use for the next lazy creation. It is volatile so that a value set under the
        /// lock is seen by the unlocked read in Instance.
        /// </summary>
        private static volatile ILogProvider _provider;

        /// <summary>
        /// Instance of the logger with the current provider.
        /// </summary>
        private ILoggerFactory _factory;

        /// <summary>
        /// Instance of the global logger.
        /// </summary>
        private ILogger _globalLogger;

        private static volatile object _sync = new object();

        #endregion

    }

    #endregion

}
