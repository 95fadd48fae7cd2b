// Stand-in for Microsoft's sign-in, login.microsoftonline.com (what 003 AzureAppIntegrationAuthMethod
// calls for the Azure app integrations), and for the web proxy the program reaches it through (its
// setting User:Proxy:Default): the proxy on 127.0.0.1:ProxyPort tunnels CONNECT
// login.microsoftonline.com:443 to the stand-in's TLS listener on Port, whose certificate for that name
// is written to CertificatePath (.crt to trust), and refuses every other host. Each tenant of the
// gateway's Azure apps is an OidcAuthority at /{tenant} ("common" for apps without one) with those apps
// as its clients; authorize signs the stand-in user in at once.
using System.Net;
using System.Net.Sockets;
using System.Text;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.Stubs.Gateway;

namespace TALMEVIO.Stubs.MicrosoftLogin;

public class MicrosoftLoginEndpoints(StubSettings settings, ILogger<MicrosoftLoginEndpoints> logger) : BackgroundService
{
    public const string Host = "login.microsoftonline.com";

    public void Map(IEndpointRouteBuilder app)
    {
        foreach (var tenant in settings.Gateway.AppIntegrations.OfType<AzureIntegration>()
                     .GroupBy(a => string.IsNullOrEmpty(a.TenantId) ? "common" : a.TenantId))
        {
            new OidcAuthority(settings, $"https://{Host}/{tenant.Key}", tenant.Select(a => new StubClient(a.ClientId, a.ClientSecret ?? "", "azure")))
                .Map(app.MapGroup("/" + tenant.Key));
        }
    }

    /// <summary>The proxy: each connection is tunnelled to the TLS listener or refused.</summary>
    protected override async Task ExecuteAsync(CancellationToken stop)
    {
        var listener = new TcpListener(IPAddress.Loopback, settings.MicrosoftLogin.ProxyPort);
        listener.Start();
        using var stopping = stop.Register(listener.Stop);
        while (!stop.IsCancellationRequested)
        {
            _ = TunnelAsync(await listener.AcceptTcpClientAsync(stop), stop);
        }
    }

    private async Task TunnelAsync(TcpClient client, CancellationToken stop)
    {
        using (client)
        {
            // The request head, up to its empty line: "CONNECT host:port HTTP/1.1" and headers.
            var stream = client.GetStream();
            var head = new StringBuilder();
            var b = new byte[1];
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                if (await stream.ReadAsync(b, stop) == 0)
                {
                    return;
                }
                head.Append((char)b[0]);
            }
            var request = head.ToString()[..head.ToString().IndexOf('\r')];
            if (request.Split(' ') is not ["CONNECT", var target, _] || !target.Equals(Host + ":443", StringComparison.OrdinalIgnoreCase))
            {
                logger.LogWarning("Proxy refused {Request}", request);
                await stream.WriteAsync("HTTP/1.1 403 Forbidden\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"u8.ToArray(), stop);
                return;
            }
            using var server = new TcpClient();
            await server.ConnectAsync(IPAddress.Loopback, settings.MicrosoftLogin.Port, stop);
            await stream.WriteAsync("HTTP/1.1 200 Connection established\r\n\r\n"u8.ToArray(), stop);
            var upstream = server.GetStream();
            await Task.WhenAny(stream.CopyToAsync(upstream, stop), upstream.CopyToAsync(stream, stop));
        }
    }
}
