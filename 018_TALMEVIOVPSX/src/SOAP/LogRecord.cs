/*
 * One log entry: its line number, numeric type and record text.
 */
namespace TALMEVIO.VPSX.SOAP;

public class LogRecord : VPSXObject
{
    public int Line { get; set; }
    public int Type { get; set; }
    public string Record { get; set; }
}
