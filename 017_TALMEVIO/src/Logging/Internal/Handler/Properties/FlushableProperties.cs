/*
 * Flush settings shared by the console and file settings, with auto-flush on and ERROR as the
 * default immediate flush level.
 */
namespace TALMEVIO.Logging.Internal.Handler.Properties
{
    public class FlushableProperties : BaseProperties
    {
        public bool AutoFlush { get; set; }
        public Level ImmediateFlushLevel { get; set; }

        public FlushableProperties() : base()
        {
            AutoFlush = true;
            ImmediateFlushLevel = Level.ERROR;
        }
    }
}
