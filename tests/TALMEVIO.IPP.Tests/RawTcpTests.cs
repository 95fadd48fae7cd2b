using TALMEVIO.IPP;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.Tests;

public class RawTcpTests
{
    [Fact]
    public async Task Request_over_raw_socket_is_answered()
    {
        using var server = new LoopbackIppServer();
        var expected = new GetPrinterAttributesResponse { StatusCode = StatusCode.Ok, Printer = { Name = "raw" } };
        var serving = server.Serve(expected);
        using var client = new IPPClient { Timeout = 5000 };

        var response = await client.GetPrinterAttributes(new GetPrinterAttributesRequest(server.Uri("/ipp/print")) { UseRawTcp = true });
        await serving;

        Assert.Equal((short)Operation.GetPrinterAttributes, (short)(server.Request[2] << 8 | server.Request[3]));
        Assert.Contains(LoopbackIppServer.Attributes(server.Request), a => a.Name == "printer-uri" && a.Tag == ValueTag.Uri);
        Assert.Equal("raw", response.Printer.Name);
    }
}
