/*
 * Holds the name and minimum level shared by all handler settings; they default to an empty name
 * and TRACE.
 */
namespace TALMEVIO.Logging.Internal.Handler.Properties
{
    public abstract class BaseProperties
    {
        public string Name { get; set; }
        public Level MinLogLevel { get; set; }

        public BaseProperties()
        {
            Name = string.Empty;
            MinLogLevel = Level.TRACE;
        }
    }
}
