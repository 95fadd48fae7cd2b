using System.Security.Claims;
using System.Security.Cryptography;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// Signs short-lived tokens for calls into the user service with the key the running instance
/// wrote to clientConfig.json, and supplies the matching validation parameters to that instance.
/// </summary>
public class UserServiceAccessTokenProvider : IAccessTokenProvider
{
    private const string Issuer = "UserServiceClient";
    private const string Audience = "TALMEVIO.PersonalPrint.Service.User";

    /// <summary>
    /// The key of this process when it hosts the user service; set once by GenerateKey.
    /// </summary>
    private static string? _key;

    private readonly IOptionsMonitor<ClientAppConfiguration> _clientOptions;

    public UserServiceAccessTokenProvider(IOptionsMonitor<ClientAppConfiguration> clientOptions)
    {
        _clientOptions = clientOptions;
    }

    /// <summary>
    /// Creates a new random 256-bit key (Base64) and makes it the key this process validates
    /// tokens against.
    /// </summary>
    public static string GenerateKey()
    {
        _key = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        return _key;
    }

    /// <summary>
    /// Tokens must carry this provider's issuer and audience, be unexpired and be signed with the
    /// key from GenerateKey. The key is resolved per token, so it may be generated after this call.
    /// </summary>
    public static TokenValidationParameters GetValidationParameters()
    {
        return new TokenValidationParameters
        {
            ValidateIssuer = true,
            ValidateAudience = true,
            ValidateLifetime = true,
            ValidateIssuerSigningKey = true,

            ValidIssuer = Issuer,
            ValidAudience = Audience,
            IssuerSigningKeyResolver = (token, securityToken, kid, parameters) =>
                _key == null ? Array.Empty<SecurityKey>() : new SecurityKey[] { JwtUtils.GetSigningKey(_key) }
        };
    }

    public Task<string> GetAccessTokenAsync()
    {
        var key = _clientOptions.CurrentValue?.Key;
        if (string.IsNullOrEmpty(key))
        {
            throw new ConfigurationException("No key found in clientConfig.json");
        }

        var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
        {
            Issuer = Issuer,
            Audience = Audience,
            Subject = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, Environment.UserName) }),
            Expires = DateTime.UtcNow.AddMinutes(5),
            SigningCredentials = new SigningCredentials(JwtUtils.GetSigningKey(key), SecurityAlgorithms.HmacSha256)
        });

        return Task.FromResult(token);
    }

}
