/*
 * Console settings add a stderr level to the flush settings, which defaults to ERROR.
 */
namespace TALMEVIO.Logging.Internal.Handler.Properties
{
    public class ConsoleProperties : FlushableProperties
    {
        public Level StderrLevel {get;set;}

        public ConsoleProperties() : base()
        {
            StderrLevel = Level.ERROR;
        }
    }
}
