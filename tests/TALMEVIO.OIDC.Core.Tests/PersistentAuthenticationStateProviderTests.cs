using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging.Abstractions;
using TALMEVIO.OIDC.Core.Authentication;

namespace TALMEVIO.OIDC.Core.Tests;

/// <summary>The provider caches its ticket in a static field, so these tests share one class and run in turn.</summary>
public class PersistentAuthenticationStateProviderTests : IDisposable
{
    private readonly TicketFixture _store = new();
    private readonly List<string> _events = new();

    public void Dispose() => _store.Dispose();

    private async Task<PersistentAuthenticationStateProvider> ProviderAsync(params IAuthenticationStateEventHandler[] handlers)
    {
        var provider = new PersistentAuthenticationStateProvider(
            handlers.Append(new RecordingHandler(_events)), NullLogger<PersistentAuthenticationStateProvider>.Instance, _store.Storage());
        await provider.ClearAuthenticationTicketAsync();
        _events.Clear();
        return provider;
    }

    [Fact]
    public async Task LoadsPersistedTicket()
    {
        var provider = await ProviderAsync();
        await _store.Storage().WriteTicketAsync(TicketFixture.Ticket("alice", TimeSpan.FromHours(1)));

        var state = await provider.GetAuthenticationStateAsync();

        Assert.True(state.User.Identity!.IsAuthenticated);
        Assert.Equal("alice", state.User.Identity.Name);
        Assert.Equal(new[] { "in alice" }, _events);
    }

    [Fact]
    public async Task SetTicket_NotifiesOnlyWhenUserChanges_DespiteFailingHandler()
    {
        var provider = await ProviderAsync(new FailingHandler());
        var changes = 0;
        provider.AuthenticationStateChanged += _ => changes++;

        await provider.SetAuthenticationTicketAsync(TicketFixture.Ticket("alice", TimeSpan.FromHours(1)));
        await provider.SetAuthenticationTicketAsync(TicketFixture.Ticket("alice", TimeSpan.FromHours(2)));
        await provider.SetAuthenticationTicketAsync(TicketFixture.Ticket("bob", TimeSpan.FromHours(1)));

        Assert.Equal(new[] { "in alice", "in bob" }, _events);
        Assert.Equal(2, changes);
        // The cached ticket is served without reading storage again.
        File.Delete(_store.Path);
        Assert.Equal("bob", (await provider.GetAuthenticationStateAsync()).User.Identity!.Name);
    }

    private sealed class RecordingHandler(List<string> events) : IAuthenticationStateEventHandler
    {
        public Task OnLoggingInAsync(AuthenticationTicket ticket)
        {
            events.Add("in " + ticket.Principal.Identity!.Name);
            return Task.CompletedTask;
        }

        public Task OnLoggingOutAsync()
        {
            events.Add("out");
            return Task.CompletedTask;
        }
    }

    private sealed class FailingHandler : IAuthenticationStateEventHandler
    {
        public Task OnLoggingInAsync(AuthenticationTicket ticket) => throw new InvalidOperationException("handler failed");
        public Task OnLoggingOutAsync() => throw new InvalidOperationException("handler failed");
    }
}
