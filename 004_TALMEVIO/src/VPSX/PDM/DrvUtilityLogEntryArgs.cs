/*
 * Event data for one parsed log line: the log's path, the printer URL found so far (empty if
 * none), and the entry.
 */
namespace TALMEVIO.VPSX.PDM {
    public class DrvUtilityLogEntryArgs : EventArgs {
        public string LogFile { get; }
        public string IppUrl { get; }
        public DrvUtilityLogEntry LogEntry { get; }

        public DrvUtilityLogEntryArgs(string logFile, string ippUrl, DrvUtilityLogEntry logEntry) {
            LogFile = logFile;
            IppUrl = ippUrl;
            LogEntry = logEntry;
        }
    }
}
