// Stand-in for the cloud IoT hub device client (Microsoft.Azure.Devices.Client), which can't be had here:
// the package is not served and the hub is a server outside this machine. It holds only the members
// EomNotificationServiceMonitor calls; the client connects to nothing and receives nothing.

using System.Net;

namespace Microsoft.Azure.Devices.Client
{
    /// <summary>
    /// HTTP/1 transport settings.
    /// </summary>
    public sealed class Http1TransportSettings : ITransportSettings
    {
        public IWebProxy? Proxy { get; set; }
    }
}
