using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using TALMEVIO.Logging.Internal.Handler;

namespace TALMEVIO.Logging.Internal
{
    /// <summary>
    /// Node in the dotted logger hierarchy. Its level filters only its own handlers, and records
    /// are always forwarded to the parent's DoLog, which applies the parent's own level.
    /// </summary>
    public class InternalLogger : ILogger
    {
        #region public properties

        public const string NullValue = "(null)";

        /// <summary>
        /// Gets or sets the logger minimum log level.
        /// </summary>
        /// <remarks>
        /// If this value is set to Level.INVALID, then the logger
        /// will reference to its parent for the minimum level, and
        /// so forth.
        /// 
        /// Default is Level.INVALID.
        /// </remarks>
        public Level MinLevel
        {
            get
            {
                lock (_syncLock)
                {
                    return _minLevel;
                }
            }
            set
            {
                lock (_syncLock)
                {
                    _minLevel = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the alias value for the logger. Alias is used to show the true
        /// source of the messages are issued. This is useful in case of hierarchical
        /// log handlers.
        /// </summary>
        public string Alias
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the name of the logger.
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the parent of the logger.
        /// </summary>
        public InternalLogger Parent
        {
            get
            {
                lock (_syncLock)
                {
                    return _parent;
                }
            }
            set
            {
                lock (_syncLock)
                {
                    _parent = value;
                }
            }
        }
        /// <summary>
        /// Checks if the logger should reference to its parent for log handlers.
        /// </summary>
        public bool UseParentHandlers
        {
            get
            {
                lock (_syncLock)
                {
                    return _useParentHandlers;
                }
            }
            set
            {
                lock (_syncLock)
                {
                    _useParentHandlers = value;
                }
            }
        }

        #endregion

        #region private variables

        private object _syncLock = new object();
        private HashSet<IHandler> _handlers = new HashSet<IHandler>();
        private InternalLoggerFactory _factory;
        private InternalLogger _parent;
        /// <summary>
        /// INVALID means the level is not set here. GetLevelFromHierarchy then defers to the
        /// parent.
        /// </summary>
        private Level _minLevel = Level.INVALID;
        private bool _useParentHandlers = true;

        #endregion

        #region constructors

        /// <summary>
        /// Create a logger with a factory and a name.
        /// </summary>
        /// <param name="factory_">The factory owning the logger.</param>
        /// <param name="name_">The name of the logger.</param>
        public InternalLogger(InternalLoggerFactory factory_, string name_)
        {
            _factory = factory_;
            Name = name_;
        }

        #endregion

        #region ILogger implementations

        /// <summary>
        /// Gets the log level for decision of logging, by searching up
        /// the logger hierarchy. The returned values will either be MinLevel
        /// if it is set (not Level.INVALID), or the Level.INVALID if the global
        /// root logger also has this value as is.
        /// </summary>
        /// <returns></returns>
        public Level GetLevelFromHierarchy()
        {
            Level level = this.MinLevel;
            // The walk stops at the first logger whose level is not INVALID. The factory's global
            // logger starts at TRACE, so the walk normally ends there.
            if (level == Level.INVALID && this.Parent != null)
            {
                // we check the parent for the minimum log level
                level = this.Parent.GetLevelFromHierarchy();
            }
            return level;
        }
        /// <summary>
        /// Checks if the logger is enabled for the given level.
        /// </summary>
        /// <param name="level_">The level to be checked for.</param>
        /// <returns></returns>
        public bool IsEnabled(Level level_)
        {
            // This relies on Level ordering, where a higher value means more severe. A record
            // equal to the minimum is enabled.
            return level_ >= this.GetLevelFromHierarchy();
        }

        private LogRecord CreateRecord<TState>(Level level, int eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            return new LogRecord()
            {
                Level = level,
                EventId = eventId,
                Message = formatter == null ? DefaultMessageFormatter<TState>(state, exception) : formatter(state, exception),
                Source = (this.Alias == null) ? this.Name : this.Alias,
                Timestamp = System.DateTime.Now,
                Exception = exception
            };
        }

        private static string DefaultMessageFormatter<TState>(TState state, Exception exception)
        {
            StringBuilder builder = new StringBuilder();
            if (state == null)
            {
                builder.Append(InternalLogger.NullValue);
            }
            else
            {
                // ToString can return null, so the placeholder is used for that case as well as
                // for null state.
                builder.Append(state.ToString() ?? InternalLogger.NullValue);
            }
            if (exception != null)
            {
                // The exception is appended only by the default formatter. A custom formatter
                // decides itself whether to include it.
                builder.AppendLine().Append(exception.ToString());
            }
            return builder.ToString();
        }

        /// <summary>
        /// Issues a message to all log handlers in this logger.
        /// </summary>
        /// <typeparam name="TState">The type of state</typeparam>
        /// <param name="level">The level of the log</param>
        /// <param name="eventId">The event ID</param>
        /// <param name="state">The attached state for this message.</param>
        /// <param name="exception">An exception to be logged.</param>
        /// <param name="formatter">A formatter for state and exception.</param>
        public void Log<TState>(Level level, int eventId, TState state, System.Exception exception, System.Func<TState, Exception, string> formatter)
        {
            LogRecord record = this.CreateRecord<TState>(level, eventId, state, exception, formatter);
            // submit the log record
            this.DoLog(record);
        }

        /// <summary>
        /// Issues a message to all log handlers in this logger.
        /// </summary>
        /// <param name="record_">The LogRecord containing information of the logging.</param>
        internal void DoLog(LogRecord record_)
        {
            List<IHandler> handlers = new List<IHandler>();
            InternalLogger parent = null;
            bool enabled = true;
            bool useParent = true;
            // The handlers, parent, level and flag are snapshotted under the lock. Handlers are
            // then called outside the lock, so a slow handler does not block changes to this
            // logger, and a handler added during the loop sees only later records.
            lock (_syncLock)
            {
                // since the log handler is thread safe, we only need to copy the 
                // references from the hash set of _handlers to handlers.
                handlers.AddRange(this._handlers);
                // we also want on the call to the log in synchronized code
                // to retrieve the parent logger, the minimum level, and
                // the value useParentHandler
                parent = this._parent;
                // This compares against the level found in the hierarchy, so an unset level
                // here defers to the nearest ancestor that has one.
                enabled = (record_.Level >= this.GetLevelFromHierarchy());
                useParent = this._useParentHandlers;
            }
            // log using all handlers of this logger
            if (enabled)
            {
                // we log only when the log is enabled as in the log record is issued at
                // the level equal or higher than the minimum level of this logger.
                foreach (IHandler handler in handlers)
                {
                    if (handler.IsLogLevelEnabled(record_.Level))
                    {
                        handler.Log(record_);
                    }
                }
            }
            // check if we also should log using parent handlers
            if ((parent != null) && useParent)
            {
                // Records propagate upward even when this logger's level rejected them. Each
                // ancestor applies its own level to its own handlers.
                parent.DoLog(record_);
            }
        }
        /// <summary>
        /// Adds a handler to this logger.
        /// </summary>
        /// <param name="handler_">The handler to be added.</param>
        /// <returns>Returns false if insertion did not happen due to duplicate.</returns>
        public bool AddHandler(IHandler handler_)
        {
            lock (_syncLock)
            {
                // Handlers are kept in a set, so adding the same handler twice returns false.
                // Equality follows the handler's Equals, by default reference equality.
                if (!_handlers.Contains(handler_))
                {
                    _handlers.Add(handler_);
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Removes a handler from this logger.
        /// </summary>
        /// <param name="handler_">The handler to be removed.</param>
        /// <returns>Returns true if removal was successful.</returns>
        public bool RemoveHandler(IHandler handler_)
        {
            lock (_syncLock)
            {
                return _handlers.Remove(handler_);
            }
        }
        /// <summary>
        /// Retrieves a list of log handlers from this logger.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<IHandler> GetHandlers()
        {
            List<IHandler> handlers = null;
            lock (_syncLock)
            {
                handlers = new List<IHandler>(_handlers);
            }
            return handlers.AsReadOnly();
        }
        /// <summary>
        /// Retrieves a handler in this logger by name.
        /// </summary>
        /// <param name="name_">Name of the handler.</param>
        /// <returns></returns>
        public IHandler GetHandler(string name_)
        {
            // A null or empty name never matches, even if a handler has no name.
            if (string.IsNullOrEmpty(name_))
            {
                return null;
            }
            lock (_syncLock)
            {
                return _handlers.FirstOrDefault((IHandler h) => name_.Equals(h.Name));
            }
        }
        /// <summary>
        /// This method issues Shutdown calls on all handlers owned by this logger.
        /// </summary>
        public void Shutdown()
        {
            lock (_syncLock)
            {
                // call shutdown on all owned handles
                foreach (IHandler handler in this._handlers)
                {
                    // Handlers are shut down while the lock is held, so a handler must not call
                    // back into this logger during Shutdown.
                    handler.Shutdown();
                }
                // clear the handlers
                _handlers.Clear();
            }
        }

        #endregion

    }
}
