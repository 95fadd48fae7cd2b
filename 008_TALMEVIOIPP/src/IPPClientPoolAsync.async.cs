using TALMEVIO.Util.Collections;

namespace TALMEVIO.IPP
{
    /// <summary>
    /// Async pool of IPPClient instances; DefaultCreatorFunc builds one with default settings.
    /// </summary>
    public class IPPClientPoolAsync : ObjectPoolAsync<IPPClient>
    {
        public static IPPClient DefaultCreatorFunc()
        {
            return new IPPClient();
        }
    }
}
