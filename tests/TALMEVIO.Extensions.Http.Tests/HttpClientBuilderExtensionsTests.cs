using System.Net;
using System.Net.Sockets;
using Microsoft.Extensions.DependencyInjection;
using TALMEVIO.Http;

namespace TALMEVIO.Extensions.Http.Tests;

public class HttpClientBuilderExtensionsTests : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly List<string?> _authorizations = new();
    private readonly string _baseUrl;

    /// <summary>What the loopback server answers for a request carrying the given Authorization header.</summary>
    private Func<string?, HttpStatusCode> _answer = _ => HttpStatusCode.OK;

    public HttpClientBuilderExtensionsTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _baseUrl = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(_baseUrl);
        _listener.Start();
        _ = Task.Run(ServeAsync);
    }

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            var authorization = context.Request.Headers["Authorization"];
            lock (_authorizations) _authorizations.Add(authorization);
            context.Response.StatusCode = (int)_answer(authorization);
            context.Response.Close();
        }
    }

    public void Dispose() => _listener.Close();

    public class TokenState
    {
        public int Refreshes;
    }

    public class RefreshingProvider : IRefreshableAccessTokenProvider
    {
        private readonly TokenState _state;
        public RefreshingProvider(HttpClient client, TokenState state) => _state = state;

        public Task<string> GetAccessTokenAsync(bool forceRefresh)
        {
            if (forceRefresh) _state.Refreshes++;
            return Task.FromResult(_state.Refreshes == 0 ? "old" : "new");
        }
    }

    public class FixedProvider : IAccessTokenProvider
    {
        public Task<string> GetAccessTokenAsync() => Task.FromResult("fixed");
    }

    private HttpClient CreateClient(Action<IHttpClientBuilder> configure)
    {
        var services = new ServiceCollection();
        services.AddSingleton<TokenState>();
        configure(services.AddHttpClient("test"));
        return services.BuildServiceProvider().GetRequiredService<IHttpClientFactory>().CreateClient("test");
    }

    [Fact]
    public async Task AccessTokenHandler_SendsBearerToken()
    {
        var client = CreateClient(b => b.AddAccessTokenHandler<FixedProvider>());

        var response = await client.GetAsync(_baseUrl);

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal(new[] { "Bearer fixed" }, _authorizations);
    }

    [Fact]
    public async Task RefreshableAccessTokenHandler_RefreshesOnceAfter401AndRetries()
    {
        _answer = auth => auth == "Bearer new" ? HttpStatusCode.OK : HttpStatusCode.Unauthorized;
        var client = CreateClient(b => b.AddRefreshableAccessTokenHandler<RefreshingProvider>());

        var response = await client.GetAsync(_baseUrl);

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal(new[] { "Bearer old", "Bearer new" }, _authorizations);
    }

    [Fact]
    public async Task RefreshableAccessTokenHandler_StillUnauthorizedAfterRetry_Returns401()
    {
        _answer = _ => HttpStatusCode.Unauthorized;
        var client = CreateClient(b => b.AddRefreshableAccessTokenHandler<RefreshingProvider>());

        var response = await client.GetAsync(_baseUrl);

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Equal(2, _authorizations.Count);
    }

    [Fact]
    public async Task LicenseCheckHandler_UnlicensedAnswerThrows_OtherErrorsPass()
    {
        var client = CreateClient(b => b.AddLicenseCheckHandler());

        _answer = _ => HttpStatusCode.PaymentRequired;
        await Assert.ThrowsAsync<HttpProductNotLicensedException>(() => client.GetAsync(_baseUrl));

        _answer = _ => HttpStatusCode.NotFound;
        Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync(_baseUrl)).StatusCode);
    }

    [Fact]
    public async Task WithPrimaryHttpClientHandler_AppliesOptions()
    {
        var options = new HttpClientHandlerOptions { UseDefaultCredentials = true };
        var services = new ServiceCollection();
        services.AddHttpClient("test").WithPrimaryHttpClientHandler(options);
        var factory = services.BuildServiceProvider().GetRequiredService<IHttpMessageHandlerFactory>();

        HttpMessageHandler? handler = factory.CreateHandler("test");
        while (handler is DelegatingHandler delegating) handler = delegating.InnerHandler;
        var primary = Assert.IsType<SocketsHttpHandler>(handler);
        Assert.True(primary.PreAuthenticate);
        Assert.NotNull(primary.ConnectCallback);

        // The request goes through the custom connect callback.
        using var client = new HttpClient(factory.CreateHandler("test"));
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync(_baseUrl)).StatusCode);
    }
}
