using IdentityModel.OidcClient;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

/// <summary>
/// Outcome of <see cref="OidcCustomUrlLoginProcessor.LoginAsync"/>. LoginResult is null when the
/// sign-in never reached the token exchange; Error then holds one of the
/// <see cref="OidcLoginFailureType"/> codes.
/// </summary>
public class OidcCustomUrlLoginResult
{
    public LoginResult? LoginResult { get; init; }
    public string? Error { get; init; }
    public string? ErrorDescription { get; init; }
}
