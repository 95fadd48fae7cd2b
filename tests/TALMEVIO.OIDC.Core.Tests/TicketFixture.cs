using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging.Abstractions;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.OIDC.Core.Config;
using TALMEVIO.OIDC.Cryptography;

namespace TALMEVIO.OIDC.Core.Tests;

/// <summary>
/// The ticket store as the service wires it: FileTicketStorageProvider over StringCipherTicketProtector,
/// in a temp directory, with a validator that refuses expired tickets.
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
        new NotExpiredTicketValidator());

    public static AuthenticationTicket Ticket(string name, TimeSpan expiresIn)
    {
        var properties = new AuthenticationProperties { ExpiresUtc = DateTimeOffset.UtcNow.Add(expiresIn) };
        properties.StoreTokens(new[] { new AuthenticationToken { Name = "access_token", Value = "token-" + name } });
        var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, name) }, "oidc");
        return new AuthenticationTicket(new ClaimsPrincipal(identity), properties, "oidc");
    }

    private sealed class NotExpiredTicketValidator : ITicketValidator
    {
        public Task<bool> IsValidAsync(AuthenticationTicket ticket) => Task.FromResult(!ticket.Properties.IsExpired());
    }
}
