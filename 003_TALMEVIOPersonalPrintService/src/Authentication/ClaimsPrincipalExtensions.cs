/*
 * Reads authorization flags from the claim whose type is "af", returning false for an
 * unauthenticated identity or for a missing, empty or unparsable claim value.
 */
using System.Security.Claims;
using System.Security.Principal;
using TALMEVIO.Gateway.API.Models.Security;

namespace TALMEVIO.PersonalPrint.Service.Authentication;

public static class ClaimsPrincipalExtensions
{
    public static bool TryGetAuthorizationFlags(this ClaimsPrincipal principal, out AuthorizationFlags flags)
    {
        // Starts flags as an empty set so the early-return paths still hand back a defined value.
        flags = new AuthorizationFlags(Array.Empty<uint>());

        // A null Identity does not match this pattern, so a principal without one goes on to the
        // claim lookup.
        if (principal.Identity is {IsAuthenticated: false})
        {
            return false;
        }

        var flagSource = principal.Claims.FirstOrDefault(c => "af".Equals(c.Type))?.Value;

        return !string.IsNullOrEmpty(flagSource) && AuthorizationFlags.TryParse(flagSource, out flags);
    }
}
