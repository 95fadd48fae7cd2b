using System.Net;
using System.Net.Sockets;
using TALMEVIO.Net;
using TALMEVIO.Net.Extensions;

namespace TALMEVIO.Tests;

public class NetTests
{
    [Fact]
    public void CidrRangesNetmasksAndAddressLists()
    {
        var v4 = IPAddressRange.FromCIDRString("192.168.10.77/30");
        Assert.Equal(IPAddress.Parse("192.168.10.76"), v4.Start);
        Assert.Equal(IPAddress.Parse("192.168.10.79"), v4.Stop);
        Assert.Equal(4UL, v4.GetNumberOfAddressesInRange());
        Assert.Equal(4, v4.ToAddressList().Count());

        var v6 = IPAddressRange.FromCIDRString("2001:db8::1234/120");
        Assert.Equal(IPAddress.Parse("2001:db8::1200"), v6.Start);
        Assert.Equal(IPAddress.Parse("2001:db8::12ff"), v6.Stop);
        Assert.Equal(256UL, v6.GetNumberOfAddressesInRange());
        Assert.Equal(IPAddress.Parse("2001:db8::1201"), v6.ToAddressList().Skip(1).First());

        Assert.NotNull(Netmask.Validate("255.255.240.0"));
        Assert.Null(Netmask.Validate("255.0.255.0"));
        Assert.Null(Netmask.Validate("255.255.253.0"));
    }

    [Theory]
    [InlineData("10.0.0.0")]
    [InlineData("10.0.0.0/")]
    [InlineData("10.0.0.0/33")]
    [InlineData("10.0.0.x/8")]
    [InlineData("::/129")]
    public void InvalidCidrStringsAreRejected(string cidr)
    {
        Assert.Throws<ArgumentException>(() => IPAddressRange.FromCIDRString(cidr));
    }

    [Fact]
    public void IPv6RangeAcrossTheLowHalfCountsAndReportsOverflow()
    {
        var range = new IPAddressRange { Start = IPAddress.Parse("2001:db8::ffff:ffff:ffff:fffe"), Stop = IPAddress.Parse("2001:db8:0:1::1") };
        Assert.True(range.Valid);
        Assert.Equal(4UL, range.GetNumberOfAddressesInRange());
        Assert.Throws<OverflowException>(() => IPAddressRange.FromCIDRString("2001:db8::/63").GetNumberOfAddressesInRange());
        Assert.False(new IPAddressRange { Start = IPAddress.Parse("::2"), Stop = IPAddress.Parse("::1") }.Valid);
    }

    [Fact]
    public async Task SocketHelpersConnectSendAndReceiveOnLoopback()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var events = new List<SocketConnectEventType>();

        var acceptTask = listener.AcceptSocketAsync();
        using var client = await SocketUtils.ConnectTcpAsync("127.0.0.1", port, new SocketOptions { EventHandler = e => events.Add(e.EventType) });
        using var server = await acceptTask;

        Assert.Equal(5, await client.SendWithTimeoutAsync(new ArraySegment<byte>("hello"u8.ToArray()), 2000, SocketFlags.None, CancellationToken.None));
        var buffer = new byte[16];
        var count = await server.ReceiveWithTimeoutAsync(buffer, TimeSpan.FromSeconds(2), ct: CancellationToken.None);
        Assert.Equal("hello", System.Text.Encoding.ASCII.GetString(buffer, 0, count));
        Assert.Contains(SocketConnectEventType.Connected, events);

        // Nothing more is sent: the receive times out, and a cancelled token wins over the timeout.
        await Assert.ThrowsAsync<TimeoutException>(() => server.ReceiveWithTimeoutAsync(new ArraySegment<byte>(buffer), 100, SocketFlags.None, CancellationToken.None));
        using var cts = new CancellationTokenSource(50);
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => server.ReceiveWithTimeoutAsync(buffer, TimeSpan.FromSeconds(30), ct: cts.Token));
    }

    [Fact]
    public async Task ConnectToClosedPortFailsWithIOException()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        await Assert.ThrowsAsync<IOException>(() => SocketUtils.ConnectTcpAsync("127.0.0.1", port, new SocketOptions { ConnectTimeout = 2000 }));
    }
}
