using IdentityModel.OidcClient;

namespace TALMEVIO.OIDC.Tests;

public class OidcLoginTests : IDisposable
{
    private readonly LoopbackAuthority _authority = new();

    public OidcLoginTests()
    {
        // SystemBrowser runs /usr/bin/xdg-open with the URL; xdg-open hands it to $BROWSER, here a
        // command that fetches it and follows the authority's redirect to the loopback listener
        // (retrying while the listener, which starts on a pool thread, is not yet accepting).
        Environment.SetEnvironmentVariable("BROWSER", "curl -s -L -o /dev/null --retry 3 --retry-connrefused --max-time 20");
    }

    public void Dispose() => _authority.Dispose();

    private Task<LoginResult> LoginAsync(OidcLoginEvents? events = null, params KeyValuePair<string, string>[] parameters) =>
        OidcLogin.LoginAsync(
            new OidcClientOptions
            {
                Authority = _authority.Authority,
                ClientId = LoopbackAuthority.ClientId,
                ClientSecret = LoopbackAuthority.ClientSecret,
                Scope = "openid profile",
            },
            new LoopbackHttpOptions(), parameters, events);

    [Fact]
    public async Task LoginAsync_SignsInThroughBrowserAndLoopbackRedirect()
    {
        var launched = false;
        string? redirect = null;
        var events = new OidcLoginEvents
        {
            BrowserLaunched = () => { launched = true; return Task.CompletedTask; },
            RedirectReceived = r => { redirect = r; return Task.CompletedTask; },
        };

        var result = await LoginAsync(events, new KeyValuePair<string, string>("acr_values", "idp:corp"));

        Assert.False(result.IsError, result.Error);
        Assert.Equal(LoopbackAuthority.AccessToken, result.AccessToken);
        Assert.Equal(LoopbackAuthority.Subject, result.User.FindFirst("sub")?.Value);
        Assert.Equal("alice@example.test", result.User.FindFirst("email")?.Value);
        Assert.Equal("idp:corp", _authority.AuthorizeParameters["acr_values"]);
        Assert.True(launched);
        Assert.StartsWith("?code=", redirect);
    }

    [Theory]
    [InlineData("deny", "access_denied")]
    [InlineData("empty", "Empty response.")]
    public async Task LoginAsync_ReportsFailedRedirect(string reply, string error)
    {
        var result = await LoginAsync(null, new KeyValuePair<string, string>("reply", reply));

        Assert.True(result.IsError);
        Assert.Equal(error, result.Error);
    }
}
