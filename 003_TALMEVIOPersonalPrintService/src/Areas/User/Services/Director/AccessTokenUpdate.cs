using System.Net.Http.Headers;
using TALMEVIO.OIDC.Core.Authentication;
using Microsoft.AspNetCore.Authentication;
using Microsoft.IdentityModel.JsonWebTokens;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// Keeps the persisted ticket's access token current: when a Director response carries a renewed
/// bearer token in its Authorization header, the ticket is updated with it and its expiry.
/// </summary>
internal class AccessTokenUpdate : DelegatingHandler
{
    private readonly PersistentAuthenticationStateProvider _authenticationStateProvider;

    public AccessTokenUpdate(PersistentAuthenticationStateProvider authenticationStateProvider)
    {
        _authenticationStateProvider = authenticationStateProvider;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var response = await base.SendAsync(request, cancellationToken);

        if (response.IsSuccessStatusCode &&
            response.Headers.TryGetValues("Authorization", out var values) &&
            AuthenticationHeaderValue.TryParse(values.FirstOrDefault(), out var renewed) &&
            "Bearer".Equals(renewed.Scheme, StringComparison.OrdinalIgnoreCase) &&
            !string.IsNullOrEmpty(renewed.Parameter))
        {
            var ticket = await _authenticationStateProvider.GetAuthenticationTicketAsync();
            // Only a ticket that still holds a different token is updated.
            if (ticket != null && ticket.Properties.GetAccessToken() != renewed.Parameter)
            {
                var token = new JsonWebTokenHandler().ReadJsonWebToken(renewed.Parameter);
                ticket.Properties.UpdateTokenValue("access_token", renewed.Parameter);
                ticket.Properties.ExpiresUtc = token.ValidTo.ToUniversalTime();
                await _authenticationStateProvider.SetAuthenticationTicketAsync(ticket, false);
            }
        }

        return response;
    }
}
