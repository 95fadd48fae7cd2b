/*
 * Produces each record's message with a level tag and one space in front of it, so every output
 * line carries its own level marker.
 */
namespace TALMEVIO.Logging.Internal.Formatter
{
    /// <summary>
    /// Outputs the message with a level prefix.
    /// </summary>
    public class XCMDFormatter : IFormatter
    {
        public string Format(LogRecord record_)
        {
            // TRACE, DEBUG and any level not listed below keep the debug tag, while FATAL shares
            // the error tag.
            string prefix = "<!VPSX-DEBUGMSG>";
            switch(record_.Level)
            {
                case Level.INFO: prefix = "<!VPSX-INFOMSG>"; break;
                case Level.WARNING: prefix = "<!VPSX-WARNMSG>"; break;
                case Level.ERROR: case Level.FATAL: prefix = "<!VPSX-ERRORMSG>"; break;
            }

            return prefix + " " + record_.Message;
        }
    }
}
