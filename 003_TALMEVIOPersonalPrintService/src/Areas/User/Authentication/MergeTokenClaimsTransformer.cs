using System.Security.Claims;
using TALMEVIO.OIDC.Core.Authentication;
using Microsoft.AspNetCore.Authentication;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

/// <summary>
/// Adds the identities of the signed-in user's persisted ticket to the principal of a request
/// authenticated with the user interface token, so requests see the user's token claims.
/// </summary>
public class MergeTokenClaimsTransformer : IClaimsTransformation
{
    private readonly PersistentAuthenticationStateProvider _authenticationStateProvider;

    public MergeTokenClaimsTransformer(PersistentAuthenticationStateProvider authenticationStateProvider)
    {
        _authenticationStateProvider = authenticationStateProvider;
    }

    public async Task<ClaimsPrincipal> TransformAsync(ClaimsPrincipal principal)
    {
        var ticket = await _authenticationStateProvider.GetAuthenticationTicketAsync();
        if (ticket?.Principal.Identity?.IsAuthenticated != true)
        {
            return principal;
        }

        // The transformation may run more than once per request; the ticket's identities are
        // added only once.
        var ticketIdentities = ticket.Principal.Identities.ToList();
        if (principal.Identities.Any(i => ticketIdentities.Any(t => t.AuthenticationType == i.AuthenticationType)))
        {
            return principal;
        }

        var merged = principal.Clone();
        merged.AddIdentities(ticketIdentities.Select(i => i.Clone()));
        return merged;
    }
}
