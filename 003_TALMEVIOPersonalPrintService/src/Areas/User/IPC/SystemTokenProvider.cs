using System.Security.Claims;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// Creates the tokens the system service accepts on its "UserServiceJsonWebToken" scheme: issuer
/// "SystemService", audience "TALMEVIO.PersonalPrint.Service", signed with the shared auth key.
/// </summary>
public class SystemTokenProvider : ISystemTokenProvider
{
    private readonly ISystemTokenKeyProvider _keyProvider;

    public SystemTokenProvider(ISystemTokenKeyProvider keyProvider)
    {
        _keyProvider = keyProvider;
    }

    public string CreateToken()
    {
        // The key is read for every token, so a rotated key file applies to the next call. Each
        // token gets its own id and a short lifetime, since the system service rejects replays.
        return new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Issuer = "SystemService",
            Audience = "TALMEVIO.PersonalPrint.Service",
            Subject = new ClaimsIdentity(new[]
            {
                new Claim(ClaimTypes.Name, Environment.UserName),
                new Claim(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString())
            }),
            Expires = DateTime.UtcNow.AddMinutes(5),
            SigningCredentials = new SigningCredentials(JwtUtils.GetSigningKey(_keyProvider.GetAuthKey()), SecurityAlgorithms.HmacSha256)
        });
    }
}
