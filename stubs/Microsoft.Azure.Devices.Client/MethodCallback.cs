// Stand-in for the cloud IoT hub device client (Microsoft.Azure.Devices.Client), which can't be had here:
// the package is not served and the hub is a server outside this machine. It holds only the members
// EomNotificationServiceMonitor calls; the client connects to nothing and receives nothing.

using System.Threading.Tasks;

namespace Microsoft.Azure.Devices.Client
{
    /// <summary>
    /// Handles a direct method call sent to the device.
    /// </summary>
    public delegate Task<MethodResponse> MethodCallback(MethodRequest methodRequest, object userContext);
}
