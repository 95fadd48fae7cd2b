using TALMEVIO.Util.Collections;

namespace TALMEVIO.IPP
{
    /// <summary>
    /// Async pool of IPPClient instances; DefaultCreatorFunc builds one with default settings.
    /// </summary>
    public class IPPClientPoolAsync : ObjectPoolAsync<IPPClient>
    {
        /// <summary>
        /// A pool size of zero or less gives processors * 2 clients.
        /// </summary>
        public IPPClientPoolAsync(int poolSize = 0) : base(poolSize, DefaultCreatorFunc)
        {
        }

        public static IPPClient DefaultCreatorFunc()
        {
            return new IPPClient();
        }
    }
}
