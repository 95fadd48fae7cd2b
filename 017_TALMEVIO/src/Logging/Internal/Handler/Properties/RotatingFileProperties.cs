/*
 * Settings for the size-rotating handler, whose constants give the defaults: 10,000,000 bytes, 168
 * hours and ten files.
 */
namespace TALMEVIO.Logging.Internal.Handler.Properties
{
    public class RotatingFileProperties : FlushableProperties
    {
        public string LogDirectory { get; set; }
        public string LogPrefix { get; set; }
        public long MaxFileSize { get; set; }
        public uint LogExpireHours { get; set; }
        /// <summary>
        /// The handler deletes the oldest files until this many remain, keeping one fewer just
        /// before it creates a new file.
        /// </summary>
        public uint LogsToKeep { get; set; }

        public RotatingFileProperties() : base()
        {
            LogDirectory = "%BASEDIR%\\logs";
            LogPrefix = "TALMEVIO";
            MaxFileSize = RotatingFileHandler.DEFAULT_MAX_FILE_SIZE;
            LogExpireHours = RotatingFileHandler.DEFAULT_LOG_EXPIRE_HOURS;
            LogsToKeep = RotatingFileHandler.DEFAULT_LOGS_TO_KEEP;
        }
    }
}
