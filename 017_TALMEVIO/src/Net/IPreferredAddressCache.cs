namespace TALMEVIO.Net
{
    using System.Net;

    /// <summary>
    /// Defines an interface for a cache which includes all previously successfully
    /// connected to DNS names and associated preferred <see cref="IPAddress"/>.
    /// </summary>
    public interface IPreferredAddressCache
    {
        /// <summary>
        /// Keyed by DNS name and port together, so the same host on different ports can prefer
        /// different addresses.
        /// </summary>
        IPAddress GetPreferredAddress(string dnsName, int port);
        void SetPreferredAddress(string dnsName, int port, IPAddress address);
    }
}
