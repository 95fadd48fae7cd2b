using System.Net;
using System.Net.Sockets;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA
{
    /// <summary>
    /// This machine as the terminal: its name, and the local address this machine uses to reach
    /// the gateway (found by routing a UDP socket to the gateway host; nothing is sent).
    /// </summary>
    public class LocalMachineTerminalInfoSource : IVspaTerminalInfoSource
    {
        private readonly IOptionsMonitor<AuthenticationConfig> _authConfig;
        private readonly IOptionsMonitor<VspaConfiguration> _vspaConfig;
        private readonly ILogger<LocalMachineTerminalInfoSource> _logger;
        private string? _ip;

        public LocalMachineTerminalInfoSource(IOptionsMonitor<AuthenticationConfig> authConfig, IOptionsMonitor<VspaConfiguration> vspaConfig, ILogger<LocalMachineTerminalInfoSource> logger)
        {
            _authConfig = authConfig;
            _vspaConfig = vspaConfig;
            _logger = logger;
        }

        public VspaTerminalInfoMode Mode => VspaTerminalInfoMode.LocalMachine;

        public Task<string?> GetNameAsync(bool forceRefresh = false) =>
            Task.FromResult<string?>(Environment.MachineName);

        public async Task<string?> GetIpAddressAsync(bool forceRefresh = false)
        {
            if (_ip != null && !forceRefresh)
            {
                return _ip;
            }

            var gatewayUrl = _authConfig.CurrentValue?.GatewayUrl;
            if (gatewayUrl == null)
            {
                return null;
            }

            try
            {
                var family = _vspaConfig.CurrentValue?.AddressFamily == VspaAddressFamily.IPv6
                    ? AddressFamily.InterNetworkV6
                    : AddressFamily.InterNetwork;
                var addresses = await Dns.GetHostAddressesAsync(gatewayUrl.Host, family);
                if (addresses.Length == 0)
                {
                    return null;
                }

                using var socket = new Socket(family, SocketType.Dgram, ProtocolType.Udp);
                socket.Connect(addresses[0], gatewayUrl.Port);
                _ip = (socket.LocalEndPoint as IPEndPoint)?.Address.ToString();
                return _ip;
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to determine the local address used to reach the gateway");
                return null;
            }
        }
    }
}
