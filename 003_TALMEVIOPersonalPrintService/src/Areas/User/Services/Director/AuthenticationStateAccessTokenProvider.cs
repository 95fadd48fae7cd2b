using TALMEVIO.Http;
using TALMEVIO.OIDC.Core.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// Supplies the access token of the signed-in user's persisted ticket to Director calls.
/// </summary>
internal class AuthenticationStateAccessTokenProvider : IAccessTokenProvider
{
    private readonly PersistentAuthenticationStateProvider _authenticationStateProvider;

    public AuthenticationStateAccessTokenProvider(PersistentAuthenticationStateProvider authenticationStateProvider)
    {
        _authenticationStateProvider = authenticationStateProvider;
    }

    public async Task<string> GetAccessTokenAsync()
    {
        var ticket = await _authenticationStateProvider.GetAuthenticationTicketAsync();
        return ticket?.Properties.GetAccessToken()!;
    }
}
