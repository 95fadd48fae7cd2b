using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.Configuration;
using TALMEVIO.LPR;

namespace TALMEVIO.LPR.Tests;

/// <summary>
/// An LPRServer on 127.0.0.1 and a free port, configured the way the service binds it (from a
/// configuration section).
/// </summary>
public sealed class LoopbackServer : IDisposable
{
    public LoopbackServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var config = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["LPRServer:BindAddress"] = "127.0.0.1",
                ["LPRServer:Port"] = Port.ToString(),
                ["LPRServer:TcpReceiveTimeout"] = "00:00:10",
            })
            .Build()
            .GetSection("LPRServer")
            .Get<LPRServerConfig>()!;
        Server = new LPRServer(config);
        Server.Start();
    }

    public int Port { get; }
    public LPRServer Server { get; }

    public LPRClient CreateClient() => new LPRClient("127.0.0.1", Port) { ConnectTimeout = 5000, SendTimeout = 5000, ReceiveTimeout = 5000 };

    public void Dispose() => Server.Stop();
}
