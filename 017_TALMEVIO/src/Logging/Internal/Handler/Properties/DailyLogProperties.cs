/*
 * Settings for the daily file handler, which expands the %BASEDIR% directory and names its files
 * prefix-yyyyMMdd.log.
 */
namespace TALMEVIO.Logging.Internal.Handler.Properties
{
    public class DailyLogProperties : FlushableProperties
    {
        public string LogDirectory { get; set; }
        public string LogPrefix { get; set; }
        /// <summary>
        /// This value has no range check here or when the handler copies it in.
        /// </summary>
        public uint LogExpireDays { get; set; }

        public DailyLogProperties() : base()
        {
            LogDirectory = "%BASEDIR%\\logs";
            LogPrefix = "TALMEVIO";
            LogExpireDays = DailyLogFileHandler.DEFAULT_LOG_EXPIRE_DAYS;
        }
    }
}
