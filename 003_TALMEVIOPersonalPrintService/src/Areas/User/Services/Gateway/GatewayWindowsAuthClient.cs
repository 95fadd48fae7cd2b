using IdentityModel.Client;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

/// <summary>
/// Windows sign-in to the gateway: the token request uses the custom "windows" grant and is
/// authenticated by the HttpClient's default (Windows) credentials.
/// </summary>
internal class GatewayWindowsAuthClient : IGatewayWindowsAuthClient
{
    private readonly HttpClient _client;

    public GatewayWindowsAuthClient(HttpClient client)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
    }

    /// <summary>
    /// Throws when the gateway does not accept the Windows sign-in.
    /// </summary>
    public async Task TestWindowsAuthAsync(DiscoveryDocumentResponse disco)
    {
        var response = await GetSsoTokenAsync(disco, GatewayConstants.InitialClientId, GatewayConstants.InitialClientSecret, ["openid"]);
        if (response.IsError)
        {
            throw new InvalidOperationException($"Windows authentication failed - {response.Error}: {response.ErrorDescription}");
        }
    }

    public Task<TokenResponse> GetSsoTokenAsync(DiscoveryDocumentResponse disco, string clientId, string clientSecret, IEnumerable<string> scopesToRequest)
    {
        return _client.RequestTokenAsync(new TokenRequest
        {
            Address = disco.TokenEndpoint,
            GrantType = GatewayConstants.WindowsAuthTokenGrant,
            ClientId = clientId,
            ClientSecret = clientSecret,
            Parameters =
            {
                { "scope", string.Join(' ', scopesToRequest) }
            }
        });
    }
}
