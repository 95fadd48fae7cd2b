// Stand-in for the cloud IoT hub device client (Microsoft.Azure.Devices.Client), which can't be had here:
// the package is not served and the hub is a server outside this machine. It holds only the members
// EomNotificationServiceMonitor calls; the client connects to nothing and receives nothing.

namespace Microsoft.Azure.Devices.Client
{
    /// <summary>
    /// The device's answer to a direct method call.
    /// </summary>
    public sealed class MethodResponse
    {
        public MethodResponse(int status)
        {
            Status = status;
        }

        public int Status { get; }
    }
}
