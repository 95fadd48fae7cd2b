using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.OIDC.Cryptography;
using Microsoft.Extensions.Logging.Abstractions;

namespace TALMEVIO.OIDC.Core.Tests;

public class FileTicketStorageProviderTests : IDisposable
{
    private readonly TicketFixture _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task TicketUnderRetiredKey_IsRewrittenUnderCurrentKey()
    {
        await _store.Storage("retired").WriteTicketAsync(TicketFixture.Ticket("alice", TimeSpan.FromHours(1)));
        var written = await File.ReadAllTextAsync(_store.Path);

        var ticket = await _store.Storage("current", "retired").ReadTicketAsync();

        Assert.Equal("alice", ticket!.Principal.Identity!.Name);
        var rewritten = await File.ReadAllTextAsync(_store.Path);
        Assert.NotEqual(written, rewritten);
        var current = new StringCipherTicketProtector(new DefaultStringCipherTicketProtectorKeySet("current"), NullLogger<StringCipherTicketProtector>.Instance);
        Assert.True((await current.DecryptAsync(rewritten)).IsUsingCurrentKey);
    }

    [Fact]
    public async Task MissingOrUnreadableFile_ReadsAsSignedOut_AndIsKept()
    {
        Assert.Null(await _store.Storage().ReadTicketAsync());

        await File.WriteAllTextAsync(_store.Path, "not a ticket");

        Assert.Null(await _store.Storage().ReadTicketAsync());
        Assert.True(File.Exists(_store.Path));
    }
}
