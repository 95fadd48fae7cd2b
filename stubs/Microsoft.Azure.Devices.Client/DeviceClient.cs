// Stand-in for the cloud IoT hub device client (Microsoft.Azure.Devices.Client), which can't be had here:
// the package is not served and the hub is a server outside this machine. It holds only the members
// EomNotificationServiceMonitor calls; the client connects to nothing and receives nothing.

using System;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Azure.Devices.Client
{
    /// <summary>
    /// Device client. In this stand-in it opens no connection, so no method call ever arrives and
    /// the status handler is never called.
    /// </summary>
    public sealed class DeviceClient : IDisposable
    {
        private DeviceClient()
        {
        }

        public static DeviceClient CreateFromConnectionString(string connectionString, ITransportSettings[] transportSettings)
        {
            ArgumentNullException.ThrowIfNull(connectionString);
            ArgumentNullException.ThrowIfNull(transportSettings);
            return new DeviceClient();
        }

        public void SetConnectionStatusChangesHandler(ConnectionStatusChangesHandler statusChangesHandler)
        {
        }

        public Task OpenAsync(CancellationToken cancellationToken) => Task.CompletedTask;

        public Task SetMethodHandlerAsync(string methodName, MethodCallback methodHandler, object userContext, CancellationToken cancellationToken = default)
            => Task.CompletedTask;

        public Task CloseAsync() => Task.CompletedTask;

        public void Dispose()
        {
        }
    }
}
