using TALMEVIO.VPSX.Exceptions;
using TALMEVIO.VPSX.SOAP;
using static TALMEVIO.VPSX.Tests.SoapResponder;

namespace TALMEVIO.VPSX.Tests;

public class SessionTests
{
    [Fact]
    public async Task LogonAndLogoff_KeepTheClientSessionUntilItIsLoggedOff()
    {
        using var server = new FakePrintServer();
        server.Servers.Add(new() { ["VPSID"] = "VPS1" });
        var uri = server.Responder.Uri;
        var client = server.Responder.CreateClient();

        // A session request before any logon fails before anything is sent.
        await Assert.ThrowsAsync<NotLoggedOnException>(() => client.GetPrintServersAsync(uri));
        Assert.Empty(server.Responder.Requests);

        await client.LogonAsync(uri, "admin", "secret");
        Assert.True(client.IsConnected());
        Assert.Equal(new[] { client.SessionId }, server.Sessions);
        Assert.Single(await client.GetPrintServersAsync(uri));
        Assert.Equal(client.SessionId, Value(server.Responder.Requests[^1], "SessID"));

        // Logging off another session by id leaves this client's own session in place.
        var other = server.Responder.CreateClient();
        await other.ProductLogonAsync(uri, "11999", 2);
        Assert.Equal(("11999", "2"), (Value(server.Responder.Requests[^1], "ProductIDStr"), Value(server.Responder.Requests[^1], "Version")));
        await client.LogoffAsync(uri, other.SessionId);
        Assert.Equal(new[] { client.SessionId }, server.Sessions);

        await client.LogoffAsync(uri);
        Assert.False(client.IsConnected());
        Assert.Empty(server.Sessions);
        var sent = server.Responder.Requests.Count;
        await client.LogoffAsync(uri);
        Assert.Equal(sent, server.Responder.Requests.Count);
    }

    [Fact]
    public async Task RefusedLogon_RaisesLogonExceptionAndHoldsNoSession()
    {
        using var server = new FakePrintServer();
        var client = server.Responder.CreateClient();

        var ex = await Assert.ThrowsAsync<LogonException>(() => client.LogonAsync(server.Responder.Uri, "admin", "wrong"));

        Assert.Equal("Invalid user ID or password", ex.Message);
        Assert.Null(client.SessionId);
        Assert.Empty(server.Sessions);
    }
}
