/*
 * Debug output settings add nothing to the base name and minimum level.
 */
namespace TALMEVIO.Logging.Internal.Handler.Properties
{
    public class DebugProperties : BaseProperties
    {
        public DebugProperties() : base() { }
    }
}
