using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TALMEVIO.OIDC.Tests;

/// <summary>The loopback redirect listener's request branches, with the test acting as the browser.</summary>
public class LoopbackHttpListenerTests : IDisposable
{
    private readonly HttpClient _browser = new();
    private readonly string _webRoot = Directory.CreateTempSubdirectory().FullName;
    private readonly LoopbackHttpOptions _options;

    public LoopbackHttpListenerTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        File.WriteAllText(Path.Combine(_webRoot, "app.css"), "body{}");
        File.WriteAllText(Path.Combine(_webRoot, "page.html"), "<p>secret</p>");
        _options = new LoopbackHttpOptions
        {
            Port = port,
            WebRoot = _webRoot,
            ResponseGenerator = (stream, status) => stream.WriteAsync(Encoding.UTF8.GetBytes($"status {status}")).AsTask(),
        };
    }

    public void Dispose()
    {
        _browser.Dispose();
        Directory.Delete(_webRoot, true);
    }

    /// <summary>
    /// The listener starts on a pool thread after the browser callback is already running, so the
    /// first request is retried until the listener accepts, as a browser would reload.
    /// </summary>
    private async Task<HttpResponseMessage> SendAsync(Func<HttpRequestMessage> request)
    {
        for (var attempt = 0; ; attempt++)
        {
            try { return await _browser.SendAsync(request()); }
            catch (HttpRequestException) when (attempt < 50) { await Task.Delay(20); }
        }
    }

    [Fact]
    public async Task FormPost_CompletesWithBody_OtherMediaTypesAreRefused()
    {
        HttpResponseMessage? json = null;
        Task<HttpResponseMessage>? form = null;
        var result = await LoopbackHttpListener.RunBrowserLoopback(_options, onReadyForRequests: async () =>
        {
            json = await SendAsync(() => new(HttpMethod.Post, _options.GetUri()) { Content = new StringContent("{}", Encoding.UTF8, "application/json") });
            // Not awaited: the loopback completes as soon as the listener has the body.
            form = _browser.PostAsync(_options.GetUri(), new FormUrlEncodedContent(new Dictionary<string, string> { ["code"] = "c", ["state"] = "s" }));
        });

        Assert.Equal("code=c&state=s", result);
        Assert.Equal(HttpStatusCode.UnsupportedMediaType, json!.StatusCode);
        Assert.Equal("status 415", await json.Content.ReadAsStringAsync());
        Assert.Equal("status 200", await (await form!).Content.ReadAsStringAsync());
    }

    [Theory]
    [InlineData("app.css", HttpStatusCode.OK, "text/css")]
    [InlineData("page.html", HttpStatusCode.NotFound, null)]
    [InlineData("missing.css", HttpStatusCode.NotFound, null)]
    public async Task OtherPaths_ServeOnlyAllowedFilesUnderWebRoot(string path, HttpStatusCode status, string? contentType)
    {
        HttpResponseMessage? response = null;
        var result = await LoopbackHttpListener.RunBrowserLoopback(_options, onReadyForRequests: async () =>
        {
            response = await SendAsync(() => new(HttpMethod.Get, _options.GetUri() + path));
            await _browser.GetAsync(_options.GetUri() + "?code=c");
        });

        Assert.Equal("?code=c", result);
        Assert.Equal(status, response!.StatusCode);
        Assert.Equal(contentType, response.Content.Headers.ContentType?.MediaType);
        if (contentType != null)
            Assert.Equal("body{}", await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task Loopback_EndsOnTimeoutOrBrowserFailure()
    {
        var timedOut = false;
        await Assert.ThrowsAsync<TaskCanceledException>(() => LoopbackHttpListener.RunBrowserLoopback(
            _options, TimeSpan.FromMilliseconds(200), onTimedOut: () => { timedOut = true; return Task.CompletedTask; }));
        Assert.True(timedOut);

        var failure = await Assert.ThrowsAsync<InvalidOperationException>(() => LoopbackHttpListener.RunBrowserLoopback(
            _options, onReadyForRequests: () => throw new InvalidOperationException("no browser")));
        Assert.Equal("no browser", failure.Message);
    }

    [Fact]
    public async Task Loopback_WithoutPort_FailsInsteadOfHanging()
    {
        var loopback = LoopbackHttpListener.RunBrowserLoopback(new LoopbackHttpOptions(), TimeSpan.FromMilliseconds(200));

        await Assert.ThrowsAsync<InvalidOperationException>(() => loopback.WaitAsync(TimeSpan.FromSeconds(10)));
    }
}
