using Microsoft.IdentityModel.Tokens;

namespace TALMEVIO.PersonalPrint.Service.Security;

public static class JwtUtils
{
    /// <summary>
    /// The symmetric key that signs and validates the tokens between the services, from its
    /// Base64 form (the key the system service writes at start).
    /// </summary>
    public static SecurityKey GetSigningKey(string base64Key)
    {
        ArgumentException.ThrowIfNullOrEmpty(base64Key);
        return new SymmetricSecurityKey(Convert.FromBase64String(base64Key.Trim()));
    }
}
