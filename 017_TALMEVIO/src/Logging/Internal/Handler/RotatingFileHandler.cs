using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TALMEVIO.Logging.Internal.Handler.Properties;


namespace TALMEVIO.Logging.Internal.Handler
{
    /// <summary>
    /// Handler that manages rotating file logs based on size.
    /// </summary>
    public class RotatingFileHandler : AbstractFileHandler<RotatingFileProperties>
    {
        /// <summary>
        /// Default maximum size of each log file.
        /// </summary>
        public const long DEFAULT_MAX_FILE_SIZE = 10000000; // 10 MB

        /// <summary>
        /// Minimum log file size.
        /// </summary>
        public const long MIN_MAX_FILE_SIZE = 1000; // 1 KB

        /// <summary>
        /// Max log file size.
        /// </summary>
        public const long MAX_MAX_FILE_SIZE = 1000000000; // 1 GB

        /// <summary>
        /// Default value of log file expiration in hours.
        /// </summary>
        public const uint DEFAULT_LOG_EXPIRE_HOURS = 168; // 7 days

        /// <summary>
        /// Minimum # of hours before log files are auto-deleted.
        /// </summary>
        public const uint MIN_LOG_EXPIRE_HOURS = 24; // 1 day

        /// <summary>
        /// Max # of hours before log files are auto-deleted.
        /// </summary>
        public const uint MAX_LOG_EXPIRE_HOURS = 87600; // 10 years

        /// <summary>
        /// Default # of log files to keep.
        /// </summary>
        public const uint DEFAULT_LOGS_TO_KEEP = 10;

        /// <summary>
        /// Minimum # of log files to keep.
        /// </summary>
        public const uint MIN_LOGS_TO_KEEP = 1;

        /// <summary>
        /// Max # of log files to keep.
        /// </summary>
        public const uint MAX_LOGS_TO_KEEP = 1000;

        /// <summary>
        /// To prevent recursion with logging.
        /// </summary>
        private bool _alreadyRotating = false;

        /// <summary>
        /// Maximum allowed size of log file (in bytes) before rolling
        /// over to a new log file.
        /// </summary>
        public long MaxFileSize
        {
            get
            {
                lock (_syncRoot)
                {
                    return _properties.MaxFileSize;
                }
            }
            set
            {
                this.ValidateArgument(value, MIN_MAX_FILE_SIZE, MAX_MAX_FILE_SIZE,
                    "MaxFileSize must be >= {0} bytes",
                    "MaxFileSize must be <= {0} bytes"
                );

                lock (_syncRoot)
                {
                    if (_properties.MaxFileSize != value)
                    {
                        _properties.MaxFileSize = value;
                        // A smaller limit can cause an immediate rollover if the open file is
                        // already past it.
                        CheckForLogRotation();
                    }
                }
            }
        }

        /// <summary>
        /// Hours before expiration of a log file, auto-deleting at that time.
        /// </summary>
        public uint LogExpireHours
        {
            get
            {
                lock (_syncRoot)
                {
                    return _properties.LogExpireHours;
                }
            }
            set
            {
                this.ValidateArgument(value, MIN_LOG_EXPIRE_HOURS, MAX_LOG_EXPIRE_HOURS,
                    "LogExpireHours must be >= {0} hours",
                    "LogExpireHours must be <= {0} hours"
                );

                lock (_syncRoot)
                {
                    if (_properties.LogExpireHours != value)
                    {
                        _properties.LogExpireHours = value;
                        DeleteExpiredLogs();
                    }
                }
            }
        }

        /// <summary>
        /// Number of log files to keep (deleting any expired files before
        /// considering # to keep).
        /// Deletes the oldest log(s) until this # remain.
        /// </summary>
        public uint LogsToKeep
        {
            get
            {
                lock (_syncRoot)
                {
                    return _properties.LogsToKeep;
                }
            }
            set
            {
                this.ValidateArgument(value, MIN_LOGS_TO_KEEP, MAX_LOGS_TO_KEEP,
                    "LogsToKeep must be >= {0} log",
                    "LogsToKeep must be <= {0} logs"
                );

                lock (_syncRoot)
                {
                    if (_properties.LogsToKeep != value)
                    {
                        _properties.LogsToKeep = value;
                        DeleteExpiredLogs();
                    }
                }
            }
        }


        /// <summary>
        /// Initializes a new RotatingFileHandler.
        /// </summary>
        public RotatingFileHandler(RotatingFileProperties props_)
            : base(props_)
        {
            _properties.LogDirectory = ExpandPath(_properties.LogDirectory);

            // Create the log directory if necessary.
            if (!Directory.Exists(_properties.LogDirectory))
            {
                Directory.CreateDirectory(_properties.LogDirectory);
            }

            UpdateCurrentFilePath();
        }


        public override void Startup()
        {
            base.Startup();

            // Do rest async
            Task.Run(() =>
            {
                try
                {
                    // This is true at startup so one extra old file is removed to leave room for
                    // the file about to be created.
                    DeleteExpiredLogs(accountForNew_: true);
                }
                catch (Exception)
                {
                    // Don't think we need to do anything
                }
            });
        }

        /// <summary>
        /// Deletes all expired logs & those beyond LogsToKeep limit.
        /// </summary>
        public void DeleteExpiredLogs()
        {
            DeleteExpiredLogs(accountForNew_: false);
        }

        /// <summary>
        /// Deletes log files that should no longer be retained, namely two criteria:
        /// - Log files last updated before the expiration
        /// - Log files beyond the amount to keep, as sorted by timestamp.
        /// 
        /// The optional new file param accounts for the possibility of deleting
        /// the master log to make room for the new file to be created.
        /// </summary>
        private void DeleteExpiredLogs(bool accountForNew_)
        {
            try
            {
                uint filesToKeep = LogsToKeep;

                // If deleting for a new log rollover, we need to count the new file
                // and delete one more.
                if (accountForNew_)
                {
                    // LogsToKeep is at least 1, so this can reach 0 but never wraps below it; at 0
                    // every retained file is deleted.
                    --filesToKeep;
                }

                // Build up a list of logs with timestamp & delete those that are expired

                // For performance, copy the original enumerable to list since there could
                // be a lot of delete I/O
                List<string> allFiles = Directory.EnumerateFiles(
                    _properties.LogDirectory,
                    $"{_properties.LogPrefix}-*.log"
                ).ToList();

                List<LogWithTimestamp> retainLogs = new List<LogWithTimestamp>();

                // Age is measured from each file's last write time, not from the date in its name.
                DateTime oldestDate = DateTime.Now - TimeSpan.FromHours(LogExpireHours);

                foreach (string file in allFiles)
                {
                    // Check for expiration and skip if blown it
                    DateTime timestamp = File.GetLastWriteTime(file);
                    if (timestamp < oldestDate)
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch (Exception ex)
                        {
                            TALMEVIO.Logging.Log.Warn($"Could not delete {file}: {ex.Message}");
                        }

                        // Expired files never count toward the keep limit, even when their delete
                        // fails.
                        continue;
                    }

                    retainLogs.Add(new LogWithTimestamp()
                    {
                        Path = file,
                        Timestamp = timestamp
                    });
                }

                // Sort files by timestamp, oldest to newest, then delete based on
                // our # of logs to keep setting.
                if (retainLogs.Count > filesToKeep)
                {
                    // After sorting, index 0 is always the oldest file, so it is the one removed
                    // first.
                    retainLogs.Sort(new LogComparer());

                    while (retainLogs.Count > filesToKeep)
                    {
                        try
                        {
                            File.Delete(retainLogs[0].Path);
                        }
                        catch (Exception ex)
                        {
                            TALMEVIO.Logging.Log.Warn($"Could not delete {retainLogs[0].Path}: {ex.Message}");
                        }

                        // The entry is dropped even if the delete failed so the loop always ends.
                        retainLogs.RemoveAt(0);
                    }
                }
            }
            catch (Exception ex)
            {
                TALMEVIO.Logging.Log.Error($"Error deleting expired logs: {ex.Message}");
            }
        }

        /// <summary>
        /// Checks whether the log file needs to be rotated.
        /// </summary>
        private bool CheckForLogRotation()
        {
            bool retval = false;

            // If MaxFileSize reached, switch logs
            if (_writer != null && _writer.BaseStream.Position > MaxFileSize)
            {
                UpdateCurrentFilePath();
                retval = true;

                DeleteExpiredLogs(accountForNew_: true);
            }

            return retval;
        }

        /// <summary>
        /// Gets the path of the current log.
        /// </summary>
        private void UpdateCurrentFilePath()
        {
            // Milliseconds in the name keep two rollovers in the same second from sharing a file
            // name.
            CurrentLogFile = Path.Combine(
                _properties.LogDirectory,
                $"{_properties.LogPrefix}-{DateTime.Now:yyyyMMdd_HHmmss.fff}.log"
            );
        }

        /// <summary>
        /// Entry point for logging a single message.
        /// </summary>
        public override void Log(LogRecord record_)
        {
            bool wasRotated = false;
            string origLogFile = CurrentLogFile;
            string origCurrentFile = string.Empty;

            // The record is written before the size check, so the record that crosses the limit
            // stays in the old file.
            WriteRecord(record_);

            lock (_syncRoot)
            {
                try
                {
                    // Only check rotation if this isn't a recursive call from rotation
                    // Otherwise log a message of the rotation.
                    if (!_alreadyRotating)
                    {
                        wasRotated = CheckForLogRotation();
                    }

                    // This reads the path after any rotation, so it names the new file in the
                    // notice below.
                    origCurrentFile = _currentLog;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }

            if (wasRotated)
            {
                // The flag stops the notice, which comes back through this handler, from starting
                // another rotation check.
                _alreadyRotating = true;
                TALMEVIO.Logging.Log.Info($"New log file {Path.GetFileName(origCurrentFile)} created due "
                    + $"to {Path.GetFileName(origLogFile)} exceeding {MaxFileSize} bytes"
                );
                _alreadyRotating = false;
            }
        }

        protected override void OnPropertiesUpdated(RotatingFileProperties props_)
        {
            base.OnPropertiesUpdated(props_);

            lock (_syncRoot)
            {
                bool rotate = false;
                bool deleteExp = false;

                if (_properties.LogExpireHours != props_.LogExpireHours)
                {
                    _properties.LogExpireHours = props_.LogExpireHours;
                    deleteExp = true;
                }

                if (_properties.LogsToKeep != props_.LogsToKeep)
                {
                    _properties.LogsToKeep = props_.LogsToKeep;
                    deleteExp = true;
                }

                if (_properties.MaxFileSize != props_.MaxFileSize)
                {
                    _properties.MaxFileSize = props_.MaxFileSize;
                    rotate = true;
                }

                if (rotate)
                {
                    // A rotation already deletes expired files, so a separate cleanup runs only
                    // when no rotation happened.
                    if (!CheckForLogRotation() && deleteExp)
                    {
                        DeleteExpiredLogs();
                    }
                }
                else if (deleteExp)
                {
                    DeleteExpiredLogs();
                }
            }
        }

        /// <summary>
        /// Used for sorting files by timestamp.
        /// </summary>
        private sealed class LogComparer : IComparer<LogWithTimestamp>
        {
            public int Compare(LogWithTimestamp log1_, LogWithTimestamp log2_)
            {
                // Ascending order puts the oldest file first.
                return log1_.Timestamp.CompareTo(log2_.Timestamp);
            }
        }

        /// <summary>
        /// Tracks a log path with its timestamp for sorting.
        /// </summary>
        private sealed class LogWithTimestamp
        {
            public string Path { get; set; }
            public DateTime Timestamp { get; set; }
        }
    } // end class RotatingFileHandler
} // end namespace TALMEVIO.Logging.Internal.Handler
