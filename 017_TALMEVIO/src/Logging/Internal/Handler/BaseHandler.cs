using TALMEVIO.Logging.Internal.Formatter;
using TALMEVIO.Logging.Internal.Handler.Properties;

using System;
using System.Globalization;

namespace TALMEVIO.Logging.Internal.Handler
{
    public abstract class BaseHandler<T> : IHandler
        where T : BaseProperties
    {
        /// <summary>
        /// Gets the name of this handler.
        /// </summary>
        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Retrieves or configures the minimum log level for this handler.
        /// </summary>
        public Level MinLogLevel
        {
            get
            {
                lock (_sync)
                {
                    return _properties.MinLogLevel;
                }
            }
            set
            {
                lock (_sync)
                {
                    _properties.MinLogLevel = value;
                }
            }
        }
        /// <summary>
        /// Retrieves or configures the formatter to be used when log record
        /// is matched and is about to be issued.
        /// </summary>
        public IFormatter Formatter
        {
            get
            {
                lock (_sync)
                {
                    return _formatter;
                }
            }
            set
            {
                lock (_sync)
                {
                    // Null resets to the default formatter, so Format never sees a null
                    // _formatter.
                    _formatter = value ?? new DefaultFormatter();
                }
            }
        }
        /// <summary>
        /// Checks if a log at the given level is enabled for this handler.
        /// </summary>
        /// <param name="level_"></param>
        /// <returns></returns>
        public bool IsLogLevelEnabled(Level level_)
        {
            lock(_sync)
            {
                // in most cases, invalid level for the minimum log level will
                // never be used, since all must be specified in all level
                // settings contexts. So hierarchy, for example, won't allow invalid
                // level to be set to the root level, etc.
                return (level_ >= _properties.MinLogLevel);
            }
        }
        /// <summary>
        /// This method issues the formatter to format a log record.
        /// </summary>
        /// <param name="record_"></param>
        /// <returns></returns>
        protected string Format(LogRecord record_)
        {
            lock (_sync)
            {
                return _formatter.Format(record_);
            }
        }
        public abstract void Log(LogRecord record_);
        /// <summary>
        /// This method is called when all log handlers are ready and triggered
        /// for their startup events.
        /// </summary>
        public virtual void Startup()
        {
        }
        /// <summary>
        /// Called when the handler is about to be shutdown by the log factory.
        /// </summary>
        public virtual void Shutdown()
        {
        }
        /// <summary>
        /// This method should be called to issue a configuration update
        /// event to this handler.
        /// </summary>
        /// <param name="props_"></param>
        public virtual void ConfigUpdated(T props_)
        {
            // call properties updated to refresh properties
            PropertiesUpdated(props_);
            // change the log level
            if (props_.MinLogLevel != Level.INVALID)
            {
                lock (_sync)
                {
                    _properties.MinLogLevel = props_.MinLogLevel;
                }
            }
        }

        /// <summary>
        /// This method should be called prior to any writes maybe so all necessary change
        /// can be transparently updated via the passed-in properties.
        /// </summary>
        /// <param name="props_"></param>
        public void PropertiesUpdated(T props_)
        {
            if (props_ != null)
            {
                // another sync to be thread-safe
                lock (_sync)
                {
                    // refresh the properties if min level is specified
                    if (props_.MinLogLevel != Level.INVALID)
                    {
                        _properties.MinLogLevel = props_.MinLogLevel;
                    }
                    // The subclass hook runs inside the base lock, so subclasses that take their
                    // own lock there always take it after the base lock.
                    OnPropertiesUpdated(props_);
                }
            }
        }

        protected virtual void OnPropertiesUpdated(T props_)
        {

        }

        protected void ValidateArgument<X>(X value_, X min_, X max_, string minFormat_, string maxFormat_)
            where X : IComparable
        {
            if (value_.CompareTo(min_) < 0)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, minFormat_, min_));
            }
            if (value_.CompareTo(max_) > 0)
            {
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture, maxFormat_, max_));
            }
        }

        #region constructor

        /// <summary>
        /// All properties has to be passed on constructor.
        /// </summary>
        /// <param name="properties_"></param>
        public BaseHandler(T properties_)
        {
            // Properties are required because every property above reads them without a null
            // check.
            ArgumentNullException.ThrowIfNull(properties_, nameof(properties_));
            _properties = properties_;
        }

        #endregion

        #region variables

        private object _sync = new object();
        private IFormatter _formatter = new DefaultFormatter();
        protected T _properties;

        #endregion

    }
}
