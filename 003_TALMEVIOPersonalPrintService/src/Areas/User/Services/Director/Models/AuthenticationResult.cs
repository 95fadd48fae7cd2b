/*
 * Result of a director sign-in attempt: a token or a failure reason.
 */
using Microsoft.IdentityModel.JsonWebTokens;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

public class DirectorAuthenticationResult
{
    public string? Token { get; set; }

    public AuthenticationFailureReason? Reason { get; set; }

    /// <summary>
    /// Success needs both a non-empty token and no reason, so a token that has a reason set still
    /// counts as failure.
    /// </summary>
    public bool IsSuccess()
    {
        return !string.IsNullOrEmpty(Token) && !Reason.HasValue;
    }

    /// <summary>
    /// Reads the token's claims without validating it.
    /// </summary>
    public JsonWebToken ToSecurityToken()
    {
        var handler = new JsonWebTokenHandler();
        return handler.ReadJsonWebToken(Token);
    }
}
