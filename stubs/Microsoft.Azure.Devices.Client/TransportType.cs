// Stand-in for the cloud IoT hub device client (Microsoft.Azure.Devices.Client), which can't be had here:
// the package is not served and the hub is a server outside this machine. It holds only the members
// EomNotificationServiceMonitor calls; the client connects to nothing and receives nothing.

namespace Microsoft.Azure.Devices.Client
{
    /// <summary>
    /// Transport protocols a device client may use.
    /// </summary>
    public enum TransportType
    {
        Amqp = 0,
        Http1 = 1,
        Amqp_WebSocket_Only = 2,
        Amqp_Tcp_Only = 3,
        Mqtt = 4,
        Mqtt_WebSocket_Only = 5,
        Mqtt_Tcp_Only = 6,
    }
}
