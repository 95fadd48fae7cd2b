using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging.Abstractions;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.OIDC.Core.Config;
using TALMEVIO.OIDC.Cryptography;

namespace TALMEVIO.OIDC.Core.Tests;

/// <summary>
/// A ticket store: FileTicketStorageProvider over StringCipherTicketProtector, in a temp directory,
/// with the library's DefaultTicketValidator.
/// </summary>
public sealed class TicketFixture : IDisposable
{
    private readonly string _directory = Directory.CreateTempSubdirectory().FullName;

    public string Path => System.IO.Path.Combine(_directory, "auth.cfg");

    public void Dispose() => Directory.Delete(_directory, true);

    public FileTicketStorageProvider Storage(string key = "current", params string[] additionalKeys) => new(
        NullLogger<FileTicketStorageProvider>.Instance,
        new StringCipherTicketProtector(new DefaultStringCipherTicketProtectorKeySet(key, additionalKeys), NullLogger<StringCipherTicketProtector>.Instance),
        new TokenPath(Path),
        new DefaultTicketValidator());

    public static AuthenticationTicket Ticket(string name, TimeSpan expiresIn)
    {
        var properties = new AuthenticationProperties { ExpiresUtc = DateTimeOffset.UtcNow.Add(expiresIn) };
        properties.StoreTokens(new[] { new AuthenticationToken { Name = "access_token", Value = "token-" + name } });
        var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, name) }, "oidc");
        return new AuthenticationTicket(new ClaimsPrincipal(identity), properties, "oidc");
    }
}
