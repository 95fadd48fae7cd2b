using System.Security.Cryptography;
using Microsoft.Extensions.Logging.Abstractions;
using TALMEVIO.Cryptography;
using TALMEVIO.OIDC.Cryptography;

namespace TALMEVIO.OIDC.Tests;

public class StringCipherTicketProtectorTests
{
    private const string Ticket = "base64-ticket==";

    private static StringCipherTicketProtector Protector(string key, params string[] additionalKeys) =>
        new(new DefaultStringCipherTicketProtectorKeySet(key, additionalKeys), NullLogger<StringCipherTicketProtector>.Instance);

    /// <summary>
    /// The cipher is AES-CBC without a MAC, so a wrong key fails on the padding only about 255 times
    /// in 256; this draws a ciphertext under <paramref name="key"/> that the other keys certainly refuse.
    /// </summary>
    private static string EncryptRefusedBy(string key, params string[] otherKeys)
    {
        while (true)
        {
            var cipherText = StringCipher.Protect(Ticket, key);
            if (otherKeys.All(other => Refuses(cipherText, other)))
                return cipherText;
        }

        static bool Refuses(string cipherText, string key)
        {
            try { StringCipher.Unprotect(cipherText, key); return false; }
            catch (CryptographicException) { return true; }
        }
    }

    [Fact]
    public async Task RoundTripsTicket_AndRejectsTamperedOne()
    {
        var protector = Protector("current");

        var cipherText = await protector.EncryptAsync(Ticket);
        var result = await protector.DecryptAsync(cipherText);

        Assert.NotEqual(Ticket, cipherText);
        Assert.Equal(Ticket, result.PlainText);
        Assert.True(result.IsUsingCurrentKey);
        // One byte cut off the end leaves an incomplete AES block.
        var tampered = Convert.ToBase64String(Convert.FromBase64String(cipherText)[..^1]);
        await Assert.ThrowsAnyAsync<CryptographicException>(() => protector.DecryptAsync(tampered));
    }

    [Fact]
    public async Task AdditionalKeys_DecryptOlderTickets_UnknownKeyStillFails()
    {
        var protector = Protector("current", "retired", "older");

        var result = await protector.DecryptAsync(EncryptRefusedBy("older", "current", "retired"));

        Assert.Equal(Ticket, result.PlainText);
        Assert.False(result.IsUsingCurrentKey);
        await Assert.ThrowsAnyAsync<CryptographicException>(
            () => protector.DecryptAsync(EncryptRefusedBy("unknown", "current", "retired", "older")));
    }
}
