using System.Xml.Linq;
using TALMEVIO.VPSX.Exceptions;
using TALMEVIO.VPSX.SOAP;

namespace TALMEVIO.VPSX.Tests;

public class FaultTests
{
    [Fact]
    public async Task SoapFault_RaisesSoapExceptionAfterTheFaultHook()
    {
        using var server = new FakePrintServer();
        SoapFaultContext? seen = null;
        var client = server.Responder.CreateClient(events: new SoapClientEvents { OnSoapFault = c => { seen = c; return Task.CompletedTask; } });
        var uri = server.Responder.Uri;
        await client.LogonAsync(uri, "admin", "secret");
        server.Faults["VPS_VPSList"] = "Permission denied";

        SoapException ex = await Assert.ThrowsAsync<SoapFaultException>(() => client.GetPrintServersAsync(uri));

        Assert.Equal(("SOAP-ENV:Client", "Permission denied"), (((SoapFaultException)ex).FaultCode, ex.Message));
        Assert.Equal("Permission denied", seen!.FaultString);

        // A reply holding neither the response nor a fault is a SoapException too.
        server.Responder.Handle = _ => new XElement(SoapResponder.T + "Other");
        ex = await Assert.ThrowsAsync<SoapException>(() => client.GetPrintServersAsync(uri));
        Assert.IsNotType<SoapFaultException>(ex);
    }

    [Theory]
    [InlineData("PROD_Logon", "Parameter invalid", typeof(ProductLogonInvalidIdException))]
    [InlineData("PROD_Logon", "Request expired", typeof(ProductLogonExpiredException))]
    [InlineData("VPSX_PrinterURL", "Invalid session ID", typeof(InvalidSessionException))]
    [InlineData("VPSX_PrinterURL", "Printer LP9 not defined", typeof(PrinterNotDefinedException))]
    [InlineData("VPSX_DriverList", "Permission denied", typeof(InvalidSessionException))]
    public async Task Fault_IsMappedByRequestAndFaultString(string operation, string faultString, Type expected)
    {
        using var server = new FakePrintServer();
        var client = server.Responder.CreateClient();
        var uri = server.Responder.Uri;
        await client.LogonAsync(uri, "admin", "secret");
        server.Faults[operation] = faultString;

        var ex = await Record.ExceptionAsync(() => operation switch
        {
            "PROD_Logon" => client.ProductLogonAsync(uri, "11999"),
            "VPSX_PrinterURL" => client.GetPrinterUrlAsync(uri, "VPS1", "LP9"),
            _ => client.GetDriversAsync(uri)
        });

        Assert.IsType(expected, ex);
        Assert.Contains(faultString, ex.Message);
    }
}
