using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using TALMEVIO.Http;

namespace TALMEVIO.Tests;

public sealed class HttpTests : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly Uri _baseUri;
    private readonly List<string> _requests = new();

    public HttpTests()
    {
        // HttpListener cannot bind port 0, so a free port is taken from a socket bound to 0.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _baseUri = new Uri($"http://127.0.0.1:{port}/svc/");
        _listener.Prefixes.Add(_baseUri.ToString());
        _listener.Start();
        _ = Task.Run(ServeAsync);
    }

    public void Dispose() => _listener.Close();

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await _listener.GetContextAsync(); } catch { return; }
            var path = ctx.Request.Url!.AbsolutePath;
            var auth = ctx.Request.Headers["Authorization"];
            lock (_requests) _requests.Add($"{ctx.Request.HttpMethod} {ctx.Request.Url.PathAndQuery} {auth}");
            var (status, body) = path switch
            {
                _ when auth != "Bearer fresh" => (401, ""),
                "/svc/api/items" => (200, $$"""{ "name": "{{ctx.Request.QueryString["name"]}}", "count": 2 }"""),
                "/svc/api/unlicensed" => (403, """{ "error": "notLicensed", "errorCode": "x1", "errorDescription": "Secure print is not licensed" }"""),
                "/svc/api/payment" => (402, ""),
                _ => (500, """{ "error": "serverError" }""")
            };
            ctx.Response.StatusCode = status;
            var bytes = Encoding.UTF8.GetBytes(body);
            // A set length keeps the empty bodies from being sent chunked ahead of the next answer on the connection.
            ctx.Response.ContentLength64 = bytes.Length;
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
    }

    private sealed class Serializer : IJsonObjectSerializer
    {
        private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web);
        public string SerializeJson<TObject>(TObject obj) => JsonSerializer.Serialize(obj, Options);
        public TObject DeserializeJson<TObject>(string json) => JsonSerializer.Deserialize<TObject>(json, Options)!;
    }

    private sealed class UriProvider(Uri uri) : IServiceUriProvider
    {
        public Uri ServiceUri => uri;
    }

    private sealed class TokenProvider(string refreshed) : IRefreshableAccessTokenProvider
    {
        public int Refreshes;
        public Task<string> GetAccessTokenAsync(bool forceRefresh)
        {
            if (forceRefresh) Refreshes++;
            return Task.FromResult(forceRefresh ? refreshed : "stale");
        }
    }

    public sealed class Item
    {
        public string? Name { get; set; }
        public int Count { get; set; }
    }

    private JsonWebServiceClient CreateClient(TokenProvider tokens)
    {
        var handler = new HttpClientExceptionWithResponseDelegatingHandler
        {
            InnerHandler = new LicenseCheckDelegatingHandler
            {
                InnerHandler = new RefreshableAccessTokenDelegatingHandler(tokens) { InnerHandler = new HttpClientHandler() }
            }
        };
        return new JsonWebServiceClient(new HttpClient(handler), new UriProvider(_baseUri), new Serializer());
    }

    [Fact]
    public async Task ClientRefreshesTokenAndDeserializesJson()
    {
        var tokens = new TokenProvider("fresh");
        var client = CreateClient(tokens);

        var rsp = await client.SendRequestAsync(HttpMethod.Get, "api/items", new[] { new KeyValuePair<string, string>("name", "a b") })
            .DeserializeAsync<Item>(client.JsonObjectSerializer);

        Assert.True(rsp!.IsSuccessful);
        Assert.Equal(("a b", 2), (rsp.DeserializedContent!.Name, rsp.DeserializedContent.Count));
        Assert.Equal(1, tokens.Refreshes);
        Assert.Equal(new[] { "GET /svc/api/items?name=a+b Bearer stale", "GET /svc/api/items?name=a+b Bearer fresh" }, _requests);
    }

    [Theory]
    [InlineData("api/unlicensed", "Secure print is not licensed")]
    [InlineData("api/payment", "402 - The product is not licensed for this request.")]
    public async Task UnlicensedAnswersThrow(string path, string message)
    {
        var client = CreateClient(new TokenProvider("fresh"));
        var ex = await Assert.ThrowsAsync<HttpProductNotLicensedException>(() => client.SendRequestAsync(HttpMethod.Get, path));
        Assert.Equal(message, ex.Message);
    }

    [Fact]
    public async Task OtherErrorsCarryStatusAndBody()
    {
        var client = CreateClient(new TokenProvider("fresh"));
        var ex = await Assert.ThrowsAsync<HttpRequestException>(() => client.SendRequestAsync(HttpMethod.Post, "api/other", content: new StringContent("{}")));
        Assert.IsNotType<HttpProductNotLicensedException>(ex);
        Assert.Equal(HttpStatusCode.InternalServerError, ex.StatusCode);
        Assert.Contains("serverError", (string)ex.Data["ResponseString"]!);

        // A refresh that does not help leaves the 401, which is reported as unauthorized.
        var unauthorized = CreateClient(new TokenProvider("stale"));
        await Assert.ThrowsAsync<HttpUnauthorizedException>(() => unauthorized.SendRequestAsync(HttpMethod.Get, "api/items"));
    }
}
