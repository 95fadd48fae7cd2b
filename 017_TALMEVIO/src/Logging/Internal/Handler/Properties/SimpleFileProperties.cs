/*
 * Single-file handler settings; the handler passes this relative default path through ExpandPath.
 */
namespace TALMEVIO.Logging.Internal.Handler.Properties
{
    public class SimpleFileProperties : FlushableProperties
    {
        public string FilePath { get; set; }

        public SimpleFileProperties() : base()
        {
            FilePath = "talmevio.log";
        }
    }
}
