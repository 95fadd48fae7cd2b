// Stand-in for the cloud IoT hub device client (Microsoft.Azure.Devices.Client), which can't be had here:
// the package is not served and the hub is a server outside this machine. It holds only the members
// EomNotificationServiceMonitor calls; the client connects to nothing and receives nothing.

using System.Text;

namespace Microsoft.Azure.Devices.Client
{
    /// <summary>
    /// A direct method call sent to the device.
    /// </summary>
    public sealed class MethodRequest
    {
        public MethodRequest(string name, byte[]? data = null)
        {
            Name = name;
            Data = data ?? [];
        }

        public string Name { get; }

        public byte[] Data { get; }

        public string DataAsJson => Encoding.UTF8.GetString(Data);
    }
}
