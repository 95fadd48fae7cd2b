using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.Serialization;
using TALMEVIO.Http;

namespace TALMEVIO.Gateway.API.Tests;

/// <summary>
/// Stands in for the gateway on 127.0.0.1: answers "METHOD /path" with the test's canned status and
/// body and records every request it reads.
/// </summary>
internal sealed class LoopbackGateway : IServiceUriProvider, IDisposable
{
    public record Request(string Method, string Path, string Query, string Body, string? ContentEncoding);

    private readonly HttpListener _listener = new();
    private readonly Dictionary<string, (int Status, string Body)> _routes = new();
    private readonly HttpClient _httpClient = new();

    public LoopbackGateway()
    {
        // A free port: bind port 0, read the port, hand it to the listener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        ServiceUri = new Uri($"http://127.0.0.1:{port}/");
        _listener.Prefixes.Add(ServiceUri.ToString());
        _listener.Start();
        _ = Task.Run(ServeAsync);
        Client = new GatewayClient(_httpClient, this, new DefaultJsonObjectSerializer());
    }

    public Uri ServiceUri { get; }
    public GatewayClient Client { get; }
    public List<Request> Requests { get; } = new();

    public LoopbackGateway On(string method, string path, string body, int status = 200)
    {
        _routes[method + " " + path] = (status, body);
        return this;
    }

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); }
            catch (Exception) { return; }

            var req = ctx.Request;
            var encoding = req.Headers["Content-Encoding"];
            Stream input = encoding == "gzip" ? new GZipStream(req.InputStream, CompressionMode.Decompress) : req.InputStream;
            string body;
            using (var reader = new StreamReader(input, Encoding.UTF8))
                body = await reader.ReadToEndAsync();

            var path = req.Url!.AbsolutePath;
            lock (Requests)
                Requests.Add(new Request(req.HttpMethod, path, req.Url.Query, body, encoding));

            var (status, rspBody) = _routes.TryGetValue(req.HttpMethod + " " + Uri.UnescapeDataString(path), out var r) ? r : (404, "");
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(rspBody);
            ctx.Response.ContentLength64 = bytes.Length;
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
    }

    public Request Last(string method, string path)
    {
        lock (Requests)
            return Requests.Last(r => r.Method == method && Uri.UnescapeDataString(r.Path) == path);
    }

    public void Dispose()
    {
        _listener.Close();
        _httpClient.Dispose();
    }
}
