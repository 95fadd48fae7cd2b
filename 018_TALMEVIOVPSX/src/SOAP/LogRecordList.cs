/*
 * A batch of log records from one file, with result code and line counters; LogRecords starts
 * empty.
 */
namespace TALMEVIO.VPSX.SOAP;

public class LogRecordList : VPSXObject
{
    public List<LogRecord> LogRecords { get; set; } = new();
    public int Result { get; set; }
    public string LogFile { get; set; }
    public int FirstLine { get; set; }
    public int LastLine { get; set; }
    public int TotalLines { get; set; }
}
