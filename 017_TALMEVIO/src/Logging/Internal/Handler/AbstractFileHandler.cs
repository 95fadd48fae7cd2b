using TALMEVIO.Logging.Internal.Handler.Properties;

using System;
using System.IO;
using System.Linq;

namespace TALMEVIO.Logging.Internal.Handler
{
    /// <summary>
    /// Base for file handlers. All writer state is guarded by _syncRoot, and the file is opened
    /// lazily on the first write.
    /// </summary>
    public abstract class AbstractFileHandler<T>
        : BaseHandler<T>
        where T : FlushableProperties
    {
        protected object _syncRoot = new object();

        protected StreamWriter _writer;
        protected string _currentLog;
        public string CurrentLogFile
        {
            get
            {
                lock (_syncRoot)
                {
                    return _currentLog;
                }
            }
            protected set
            {
                lock (_syncRoot)
                {
                    // Setting the same path again keeps the open writer. A new path closes the
                    // writer, and the next write reopens at the new path.
                    if (_currentLog != value)
                    {
                        _currentLog = value;
                        if (_writer != null)
                        {
                            // close the file, and the writer is null
                            // so that we can reset the current log to the 
                            // file pointed by the property variable
                            try
                            {
                                // Errors while closing the old file are ignored, so switching
                                // files never throws to the caller.
                                _writer.Flush();
                                _writer.Dispose();
                            }
                            catch (Exception)
                            {
                                //do nothing
                            }
                            finally
                            {
                                _writer = null;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the auto-flush flag of this handler.
        /// </summary>
        public bool AutoFlush
        {
            get
            {
                lock (_syncRoot)
                {
                    return _properties.AutoFlush;
                }
            }
            set
            {
                lock (_syncRoot)
                {
                    if (value != _properties.AutoFlush)
                    {
                        // change the property
                        _properties.AutoFlush = value;
                        if (_writer != null)
                        {
                            _writer.AutoFlush = this._properties.AutoFlush;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the log level for immediate flush to file.
        /// </summary>
        public Level ImmediateFlushLevel
        {
            get
            {
                lock (_syncRoot)
                {
                    return _properties.ImmediateFlushLevel;
                }
            }
            set
            {
                lock (_syncRoot)
                {
                    _properties.ImmediateFlushLevel = value;
                }
            }
        }

        public AbstractFileHandler(T properties_) : base(properties_)
        {
            _writer = null;
        }

        protected void WriteRecord(LogRecord record_)
        {
            lock (_syncRoot)
            {
                try
                {
                    // check if the writer is null
                    if (_writer == null)
                    {
                        // need to create a new one
                        _writer = new StreamWriter(new FileStream(_currentLog, FileMode.Append, FileAccess.Write, FileShare.Read))
                        {
                            AutoFlush = _properties.AutoFlush
                        };
                    }
                    // format and write the record
                    _writer.WriteLine(Format(record_));
                    // check if we should flush
                    if (!(_properties.AutoFlush) && (record_.Level >= _properties.ImmediateFlushLevel))
                    {
                        _writer.Flush();
                    }
                }
                catch (Exception e_)
                {
                    // encountered logging error,
                    // print to the console
                    Console.WriteLine(e_.ToString());
                }
            }
        }

        public override void Shutdown()
        {
            base.Shutdown();
            lock (_syncRoot)
            {
                if (_writer != null)
                {
                    try
                    {
                        _writer.Flush();
                        _writer.Dispose();
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }
                    finally
                    {
                        _writer = null;
                    }
                }
            }
        }

        #region private methods

        protected override void OnPropertiesUpdated(T props_)
        {
            base.OnPropertiesUpdated(props_);
            lock (_syncRoot)
            {
                // check if auto-flush has changed
                if (_properties.AutoFlush != props_.AutoFlush)
                {
                    _properties.AutoFlush = props_.AutoFlush;
                    if (_writer != null)
                    {
                        _writer.AutoFlush = _properties.AutoFlush;
                    }
                }
                // INVALID in the update means no change, so partial updates keep the current flush
                // level.
                if (props_.ImmediateFlushLevel != Level.INVALID)
                {
                    _properties.ImmediateFlushLevel = props_.ImmediateFlushLevel;
                }
            }
        }
        /// <summary>
        /// Expands a log path to a fully path, by trying to decode environmental
        /// variables and trimming path at both ends.
        /// 
        /// This method also initially check for path replacement for %BASEDIR%
        /// keyword and replaces it with the base directory of the currently executing
        /// application.
        /// </summary>
        /// <param name="path_">The path to be expanded.</param>
        /// <returns>Returns the expanded path.</returns>
        protected string ExpandPath(string path_)
        {
            if (path_ == null)
            {
                return null;
            }
            // %BASEDIR% is replaced before environment expansion, so an environment variable with
            // that name is never used.
            return Environment.ExpandEnvironmentVariables(path_.Replace(@"%BASEDIR%", AppDomain.CurrentDomain.BaseDirectory));
        }

        #endregion
    }
}
