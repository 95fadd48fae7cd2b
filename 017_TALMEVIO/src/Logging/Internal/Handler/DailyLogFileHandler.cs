using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TALMEVIO.Logging.Internal.Handler.Properties;

namespace TALMEVIO.Logging.Internal.Handler
{
    /// <summary>
    /// Handles logging into daily log files.
    /// By default daily log files are all of the form "TALMEVIO-yyyyMMdd.log".
    /// The log file is rotated each day (based on local time).
    /// By default 30 days worth of log files are kept.
    /// </summary>
    public class DailyLogFileHandler : AbstractFileHandler<DailyLogProperties>
    {
        /// <summary>
        /// Default value of log file expiration in days.
        /// </summary>
        public const uint DEFAULT_LOG_EXPIRE_DAYS = 30;

        /// <summary>
        /// Minimum # of days before log files are auto-deleted.
        /// </summary>
        public const uint MIN_LOG_EXPIRE_DAYS = 1;

        /// <summary>
        /// Max # of days before log files are auto-deleted.
        /// </summary>
        public const uint MAX_LOG_EXPIRE_DAYS = 3650;

        /// <summary>
        /// For extracting date component out of log file path.
        /// </summary>
        private static Regex LOG_DATE_REGEX = new Regex(@"(\d{4})(\d{2})(\d{2})\.log$");

        /// <summary>
        /// # of days before log files are deleted.
        /// </summary>
        public uint LogExpireDays
        {
            get
            {
                lock (_syncRoot)
                {
                    return _properties.LogExpireDays;
                }
            }
            set
            {
                if (value < MIN_LOG_EXPIRE_DAYS || value > MAX_LOG_EXPIRE_DAYS)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(LogExpireDays),
                        value,
                        $"Must be between {MIN_LOG_EXPIRE_DAYS} and {MAX_LOG_EXPIRE_DAYS}"
                    );
                }

                lock(_syncRoot)
                {
                    if (_properties.LogExpireDays != value)
                    {
                        _properties.LogExpireDays = value;
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new DailyLogFileHandler.
        /// </summary>
        public DailyLogFileHandler(DailyLogProperties props_)
            : base(props_)
        {
            // The directory is expanded once here; rotation and cleanup later reuse the expanded
            // value held in _properties.
            _properties.LogDirectory = ExpandPath(_properties.LogDirectory);

            // Create the log directory if necessary.
            if (!Directory.Exists(props_.LogDirectory))
            {
                Directory.CreateDirectory(props_.LogDirectory);
            }

            // The first file name comes from the local date at construction, so a handler created
            // just before midnight starts with that day's file.
            CurrentLogFile = GetLogPath();
        }

        /// <summary>
        /// If the current time meaning the date has changed,
        /// log files need to be rotated.
        /// </summary>
        private bool CheckForLogRotation()
        {
            // Returns true only when the date part of the path changed since the last record,
            // which is the first record of a new local day.
            bool retval = false;

            // If log path is different, this is the first
            // entry for the new day.
            string newPath = GetLogPath();
            if (CurrentLogFile != newPath)
            {
                CurrentLogFile = newPath;
                retval = true;
                // Cleanup runs only on a day change, so an idle process with no records keeps old
                // files until the next record arrives.
                DeleteExpiredLogs();
            }

            return retval;
        }

        /// <summary>
        /// Deletes all expired logs.
        /// </summary>
        public void DeleteExpiredLogs()
        {
            try
            {
                // The value is copied under the lock so a concurrent setter cannot change it
                // partway through the scan.
                uint localExpiration = 0;
                lock (_syncRoot)
                {
                    localExpiration = _properties.LogExpireDays;
                }

                // Oldest acceptable date
                DateTime today = DateTime.Now;
                // The cutoff is counted from local midnight, so with 30 days on March 31 every
                // file dated before March 1 is removed and the March 1 file stays.
                DateTime lastAcceptableDate =
                    new DateTime(today.Year, today.Month, today.Day) -
                    TimeSpan.FromDays(localExpiration);

                // For performance just copy the enumerator into a list
                // due to possible long delays from deletes.
                foreach (string path in Directory.EnumerateFiles(
                    _properties.LogDirectory,
                    $"{_properties.LogPrefix}-*.log"
                ).ToList())
                {
                    // Files that match the prefix but have no yyyyMMdd date before ".log" give
                    // null and are never deleted.
                    DateTime? logDate = GetDateFromLogPath(path);

                    if ((logDate != null) && logDate < lastAcceptableDate)
                    {
                        try
                        {
                            File.Delete(path);
                        }
                        catch(Exception ex)
                        {
                            // Each failed delete is logged and the loop goes on, so one locked
                            // file does not stop the rest from being removed.
                            TALMEVIO.Logging.Log.Warn($"Could not delete {path}: {ex.Message}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged instead of rethrown so that a cleanup problem never stops
                // the caller from writing records.
                TALMEVIO.Logging.Log.Error($"Error deleting expired logs: {ex.Message}");
            }
        }

        private string GetLogPath()
        {
            return Path.Combine(
                _properties.LogDirectory,
                $"{_properties.LogPrefix}-{DateTime.Now:yyyyMMdd}.log"
            );
        }

        private static DateTime? GetDateFromLogPath(string path_)
        {
            string logFile = Path.GetFileName(path_);
            Match match = LOG_DATE_REGEX.Match(logFile);

            if (!match.Success)
            {
                return null;
            }

            string year = match.Groups[1].Value;
            string month = match.Groups[2].Value;
            string day = match.Groups[3].Value;
            if (int.TryParse(year, out int y) &&
                int.TryParse(month, out int m) &&
                int.TryParse(day, out int d)
            )
            {
                // A matched but impossible date such as 20231399 throws here; that exception is
                // caught by the outer handler in DeleteExpiredLogs and stops the rest of the scan.
                return new DateTime(y, m, d);
            }

            return null;
        }

        /// <summary>
        /// Entry point for logging a single message.
        /// </summary>
        public override void Log(LogRecord record_)
        {
            lock (_syncRoot)
            {
                // Rotation is checked before writing so the record lands in the file for the
                // current day.
                CheckForLogRotation();
            }

            WriteRecord(record_);
        }

        protected override void OnPropertiesUpdated(DailyLogProperties props_)
        {
            base.OnPropertiesUpdated(props_);

            bool deleteExp = false;

            lock (_syncRoot)
            {
                // Cleanup runs only when the expiry actually changes, and it runs outside the
                // lock.
                if (_properties.LogExpireDays != props_.LogExpireDays)
                {
                    _properties.LogExpireDays = props_.LogExpireDays;
                    deleteExp = true;
                }
            }

            if (deleteExp)
            {
                DeleteExpiredLogs();
            }
        }
    }
}
