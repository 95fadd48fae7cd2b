/*
 * Exchanges a user's access token for a new token from the gateway's token endpoint, using a
 * custom delegate grant type and the caller's client credentials.
 */
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using IdentityModel.Client;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

internal class GatewayDelegateTokenClient : IGatewayDelegateTokenClient
{
    private readonly HttpClient _client;
    private readonly IGatewayDiscoveryCache _discoveryCache;

    public GatewayDelegateTokenClient(IGatewayDiscoveryCache discoveryCache, HttpClient client)
    {
        _discoveryCache = discoveryCache ?? throw new ArgumentNullException(nameof(discoveryCache));
        _client = client ?? throw new ArgumentNullException(nameof(client));
    }

    public async Task<TokenResponse> GetNewTokenAsync(string clientId, string clientSecret, string accessToken)
    {
        // The token endpoint address comes from the discovery cache on every call rather than
        // being fixed at construction.
        var discoveryDocument = await _discoveryCache.GetAsync();

        return await _client.RequestTokenAsync(new TokenRequest
        {
            Address = discoveryDocument.TokenEndpoint,
            GrantType = "ppm-user-service-delegate",
            ClientId = clientId,
            ClientSecret = clientSecret,
            Parameters =
            {
                { "token", accessToken }
            }
        });
    }
}
