// Stand-in for the cloud IoT hub device client (Microsoft.Azure.Devices.Client), which can't be had here:
// the package is not served and the hub is a server outside this machine. It holds only the members
// EomNotificationServiceMonitor calls; the client connects to nothing and receives nothing.

namespace Microsoft.Azure.Devices.Client
{
    /// <summary>
    /// Why the connection state changed.
    /// </summary>
    public enum ConnectionStatusChangeReason
    {
        Connection_Ok,
        Expired_SAS_Token,
        Device_Disabled,
        Bad_Credential,
        Retry_Expired,
        No_Network,
        Communication_Error,
        Client_Close,
    }
}
