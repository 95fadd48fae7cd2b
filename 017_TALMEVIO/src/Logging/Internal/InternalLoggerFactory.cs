using System;
using System.Collections.Generic;
using System.Linq;

using TALMEVIO.Logging.Internal.Handler;

namespace TALMEVIO.Logging.Internal
{
    /// <summary>
    /// Owns every logger by name. The empty name is reserved for the global root logger at TRACE.
    /// </summary>
    public class InternalLoggerFactory : ILoggerFactory
    {

        #region constructors

        /// <summary>
        /// The default constructor.
        /// </summary>
        public InternalLoggerFactory()
        {
            // we call property update to make log levels and others work
            _globalLogger = new InternalLogger(this, string.Empty) { MinLevel = Level.TRACE };
            _loggers[string.Empty] = _globalLogger;
        }

        #endregion

        #region private variables

        private Dictionary<string, InternalLogger> _loggers = new Dictionary<string, InternalLogger>();
        private InternalLogger _globalLogger;
        private object _syncLock = new object();

        #endregion

        #region ILoggerProvider implementations

        public ILogger GetLogger(Type t_)
        {
            if (t_ == null)
            {
                throw new ArgumentNullException("t_", "Invalid type");
            }
            return this.GetLogger(t_.FullName);
        }

        public ILogger GetLogger(string name_)
        {
            // A null or empty name returns the shared root instead of creating a logger.
            if (string.IsNullOrEmpty(name_))
            {
                return _globalLogger;
            }
            InternalLogger logger = null;
            lock (_syncLock)
            {
                if (!_loggers.TryGetValue(name_, out logger))
                {
                    // the logger does not exist
                    logger = new InternalLogger(this, name_);
                    // searching up the hierarchy for its parent
                    int pos = name_.Length;
                    InternalLogger parent = null;
                    // The search trims one dotted segment at a time and takes the nearest existing
                    // ancestor, for example "a.b.c" tries "a.b" and then "a". The condition > 0
                    // skips names starting with a dot.
                    while ((pos = name_.LastIndexOf('.', pos - 1)) > 0)
                    {
                        string pname = name_.Substring(0, pos);
                        if (_loggers.TryGetValue(pname, out parent))
                        {
                            break;
                        }
                    }
                    // set to global logger if no parent found
                    if (parent == null)
                    {
                        parent = this._globalLogger;
                    }
                    logger.Parent = parent;
                    // inherit log level from the parent
                    logger.MinLevel = parent.MinLevel;
                    // check if we need to change any existing logs
                    // searching up the parent
                    foreach (KeyValuePair<string, InternalLogger> pair in _loggers)
                    {
                        // Existing descendants that skipped this name now get it as their parent,
                        // so the hierarchy stays the same whatever order the loggers were created
                        // in. The "." suffix keeps "ab" from matching "a.bc".
                        if (pair.Key.StartsWith(name_ + ".") && (pair.Value.Parent == parent))
                        {
                            // need to change the parent to this logger
                            pair.Value.Parent = logger;
                        }
                    }
                    // put back
                    _loggers[name_] = logger;
                }
            }
            // done
            return logger;
        }

        /// <returns>global logger</returns>
        public ILogger GetGlobalLogger()
        {
            return this._globalLogger;
        }

        /// <summary>
        /// Gets or sets the alias for the global logger.
        /// </summary>
        public string GlobalAlias
        {
            get
            {
                return _globalLogger.Alias;
            }
            set
            {
                _globalLogger.Alias = value;
            }
        }
        /// <summary>
        /// Returns a list of log handlers for this factory, including both
        /// handlers at the global logger and any sub-logger.
        /// </summary>
        /// <returns></returns>
        public IReadOnlyList<IHandler> GetHandlers()
        {
            List<IHandler> handlers = new List<IHandler>();
            lock (_syncLock)
            {
                // Each logger is locked in turn while the factory lock is held, so the factory
                // lock is always taken before any logger lock.
                foreach (InternalLogger logger in _loggers.Values.OfType<InternalLogger>())
                {
                    handlers.AddRange(logger.GetHandlers());
                }
            }
            return handlers;
        }
        /// <summary>
        /// Adds a log handler to the global logger.
        /// </summary>
        /// <param name="handler_">The handler to be added.</param>
        /// <returns></returns>
        public bool AddHandler(IHandler handler_)
        {
            return _globalLogger.AddHandler(handler_);
        }
        /// <summary>
        /// Removes a log handler from the global logger.
        /// </summary>
        /// <param name="handler_">The handler to be removed.</param>
        /// <returns></returns>
        public bool RemoveHandler(IHandler handler_)
        {
            return _globalLogger.RemoveHandler(handler_);
        }
        /// <summary>
        /// Returns the first named handler in this factory.
        /// </summary>
        /// <param name="name_"></param>
        /// <returns></returns>
        public IHandler GetHandler(string name_)
        {
            IHandler handler = null;
            lock (_syncLock)
            {
                // go through all the loggers to look for the named handler
                foreach (InternalLogger logger in _loggers.Values)
                {
                    if (logger != null)
                    {
                        handler = logger.GetHandler(name_);
                        if (handler != null)
                        {
                            break;
                        }
                    }
                }
            }
            // done
            return handler;
        }

        /// <summary>
        /// This method issues Shutdown calls to all existing loggers
        /// in this factory.
        /// </summary>
        public virtual void Shutdown()
        {
            lock (_syncLock)
            {
                // issue shutdown to all loggers
                foreach (InternalLogger logger in _loggers.Values)
                {
                    logger.Shutdown();
                }
                // reset
                _loggers.Clear();
            }
        }

        #endregion

    }

}
