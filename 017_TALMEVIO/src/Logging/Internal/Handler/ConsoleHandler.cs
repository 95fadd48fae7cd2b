using TALMEVIO.Logging.Internal.Formatter;
using TALMEVIO.Logging.Internal.Handler.Properties;

using System;
using System.IO;

namespace TALMEVIO.Logging.Internal.Handler
{
    /// <summary>
    /// Writes records to stdout, or to stderr at or above StderrLevel. Its own _sync is separate
    /// from the base lock.
    /// </summary>
    public class ConsoleHandler 
        : BaseHandler<ConsoleProperties>
    {
        public bool AutoFlush
        {
            get
            {
                lock (_sync)
                {
                    return _properties.AutoFlush;
                }
            }
            set
            {
                lock (_sync)
                {
                    _properties.AutoFlush = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the redirection level for stderr logging.
        /// Any log at this or higher level will be written to stderr.
        /// The rest of the logs will be written to stdout.
        /// </summary>
        public Level StderrLevel
        {
            get
            {
                lock (_sync)
                {
                    return _properties.StderrLevel;
                }
            }
            set
            {
                lock (_sync)
                {
                    _properties.StderrLevel = value;
                }
            }
        }

        private object _sync = new object();

        public ConsoleHandler(ConsoleProperties props_) 
            : base(props_)
        {
        }

        /// <summary>
        /// Logs a record to the console.
        /// </summary>
        /// <param name="record_"></param>
        public override void Log(LogRecord record_)
        {
            // get the formatted strings first
            string formattedRecord = base.Format(record_);
            lock (_sync)
            {
                // check which stream to use for this log level
                TextWriter writer = record_.Level >= _properties.StderrLevel ? Console.Error : Console.Out;
                // write
                writer.WriteLine(formattedRecord);
                // check if we should flush
                if (_properties.AutoFlush || record_.Level >= this._properties.ImmediateFlushLevel)
                {
                    // With AutoFlush off, only records at or above ImmediateFlushLevel are flushed
                    // straight away.
                    writer.Flush();
                }
            }
        }

        #region private methods

        protected override void OnPropertiesUpdated(ConsoleProperties props_)
        {
            base.OnPropertiesUpdated(props_);
            lock (_sync)
            {
                // All three values are copied without checking for INVALID, unlike the base class
                // and file handler. An update therefore always replaces the stream split and the
                // flush settings.
                _properties.AutoFlush = props_.AutoFlush;
                _properties.StderrLevel = props_.StderrLevel;
                _properties.ImmediateFlushLevel = props_.ImmediateFlushLevel;
            }
        }

        #endregion

    }
}
