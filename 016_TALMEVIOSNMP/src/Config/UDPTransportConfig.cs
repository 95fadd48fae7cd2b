/*
 * Holds UDP transport settings with defaults of port 161, 3 retries and 1492-byte datagrams. The
 * config passes itself to each UDPTransport it creates, so one config can serve several target
 * addresses.
 */
using System.Net;
using TALMEVIO.SNMP.Transport;

namespace TALMEVIO.SNMP.Config
{
    public class UDPTransportConfig: ITransportConfig
    {
        public int Port { get; set; } = 161;
        public int Timeout { get; set; } = 10000;
        public int MaxRetries { get; set; } = 3;
        public int DatagramSize { get; set; } = 1492;

        public ITransport CreateTransport(IPAddress ip_)
        {
            return new UDPTransport(ip_, this);
        }
    }
}
