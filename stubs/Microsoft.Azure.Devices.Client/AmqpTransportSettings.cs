// Stand-in for the cloud IoT hub device client (Microsoft.Azure.Devices.Client), which can't be had here:
// the package is not served and the hub is a server outside this machine. It holds only the members
// EomNotificationServiceMonitor calls; the client connects to nothing and receives nothing.

using System.Net;

namespace Microsoft.Azure.Devices.Client
{
    /// <summary>
    /// AMQP transport settings.
    /// </summary>
    public sealed class AmqpTransportSettings : ITransportSettings
    {
        public AmqpTransportSettings(TransportType transportType)
        {
            TransportType = transportType;
        }

        public TransportType TransportType { get; }

        public IWebProxy? Proxy { get; set; }
    }
}
