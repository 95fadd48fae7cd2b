using System.Net;
using TALMEVIO.SNMP.Transport;

namespace TALMEVIO.SNMP.Config
{
    /// <summary>
    /// Settings that build the transport a session uses to reach one agent.
    /// </summary>
    public interface ITransportConfig
    {
        ITransport CreateTransport(IPAddress ip_);
    }
}
