using TALMEVIO.VPSX.DataType;
using TALMEVIO.VPSX.SOAP;
using TALMEVIO.VPSX.SOAP.Operations;
using static TALMEVIO.VPSX.Tests.SoapResponder;

namespace TALMEVIO.VPSX.Tests;

public class PrinterTests
{
    private static async Task<(FakePrintServer Server, SoapClient Client, Uri Uri)> LoggedOnAsync(int pageSize = 500)
    {
        var server = new FakePrintServer();
        var client = server.Responder.CreateClient(pageSize);
        await client.LogonAsync(server.Responder.Uri, "admin", "secret");
        return (server, client, server.Responder.Uri);
    }

    private static string Row(params object?[] values) => string.Join("|", values);

    [Fact]
    public async Task PrinterLists_EveryLevelReadsItsFieldsAcrossPages()
    {
        var (server, client, uri) = await LoggedOnAsync(pageSize: 2);
        using var _ = server;
        for (var i = 1; i <= 3; i++)
        {
            server.Printers.Add(new()
            {
                ["PrtName"] = $"P{i}", ["VPSID"] = "VPS1", ["PrtLName"] = $"Printer {i}", ["Status"] = (int)VpsxPrinterStatus.Printing,
                ["OCount"] = i, ["RCount"] = 10 + i, ["CommType"] = "TCPIP/IPP", ["Info"] = $"info {i}", ["Properties"] = 16 * i,
                ["PrtID"] = $"ID{i}", ["PrtStatus"] = i % 2 == 1, ["PrtDisplay"] = "READY", ["PrtCodeDesc"] = "ok", ["HostName"] = $"h{i}.local",
                ["RmtQueue"] = "raw", ["VPSDesc"] = "main", ["IPAddr"] = $"127.0.0.{i}", ["GrpName"] = "G", ["PrtURL"] = $"http://127.0.0.1/P{i}",
                ["Location"] = $"Floor {i}", ["Dept"] = "IT", ["Contact"] = "Ann", ["IPPURL"] = $"ipp://127.0.0.1/P{i}", ["MapXY"] = $"{i},20", ["Connect"] = i != 2
            });
        }
        IEnumerable<string> Expected(params string[] keys) => server.Printers.Select(r => Row(keys.Select(k => r[k]).ToArray()));

        Assert.Equal(Expected("PrtName", "VPSID", "PrtLName", "OCount", "RCount", "CommType", "Info", "Properties"),
            (await client.GetPrinters1Async(uri)).Select(p => Row(p.Name, p.ServerId, p.LongName, p.QueuedJobs, p.RetainedJobs, p.CommunicationsType, p.Information, p.Properties)));
        // The list was read in two pages: a full one of two, then a short one.
        Assert.Equal(["0", "2"], server.Responder.Requests.TakeLast(2).Select(r => Value(r, "Scroll")));
        Assert.Equal(Expected("PrtName", "PrtID", "PrtStatus", "PrtDisplay", "PrtCodeDesc", "HostName", "RmtQueue"),
            (await client.GetPrinters2Async(uri)).Select(p => Row(p.Name, p.Identifier, p.PrinterStatus, p.PrinterDisplay, p.PrinterCode, p.Hostname, p.RemoteQueue)));
        Assert.Equal(Expected("PrtName", "VPSDesc", "HostName", "IPAddr", "GrpName", "PrtURL"),
            (await client.GetPrinters3Async(uri)).Select(p => Row(p.Name, p.VPSDescription, p.Hostname, p.Address, p.Group, p.URL)));
        Assert.Equal(Expected("PrtName", "Location", "Dept", "Contact"),
            (await client.GetPrinters4Async(uri)).Select(p => Row(p.Name, p.Location, p.Department, p.Contact)));
        Assert.Equal(Expected("PrtName", "OCount", "RCount", "Info", "Properties", "Location", "Dept", "Contact"),
            (await client.GetPrinters5Async(uri)).Select(p => Row(p.Name, p.QueuedJobs, p.RetainedJobs, p.Info, p.Properties, p.Location, p.Department, p.Contact)));
        Assert.Equal(Expected("PrtName", "Properties", "Location", "Dept", "Contact", "IPPURL", "MapXY", "Connect"),
            (await client.GetPrinters7Async(uri)).Select(p => Row(p.Name, p.Properties, p.Location, p.Department, p.Contact, p.IPPURL, p.MapXY, p.Connect)));
        var level9 = await client.GetPrinters9Async(uri);
        Assert.Equal(Expected("PrtName", "Properties", "OCount", "RCount", "Location", "Dept", "Contact"),
            level9.Select(p => Row(p.Name, p.Properties, p.QueuedJobs, p.RetainedJobs, p.Location, p.Department, p.Contact)));
        Assert.All(level9, p => Assert.Equal(VpsxPrinterStatus.Printing, p.Status.Value));

        // A single page reports where it sits in the whole list.
        var page = await client.GetPrinters7PageAsync(uri, new VPS_PrtList7 { Scroll = 2 });
        Assert.Equal((3, 3, 3, "P3"), (page.FirstPrinter, page.LastPrinter, page.TotalPrinters, Assert.Single(page.Printers!).Name));
    }

    [Fact]
    public async Task PrinterConfiguration_ReadsIntoDataTypesAndWritesTheSameCodesBack()
    {
        var (server, client, uri) = await LoggedOnAsync();
        using var _ = server;
        var codes = new Dictionary<string, object>
        {
            ["COMMTYPE"] = "TCPIP/IPP", ["EDEVICE"] = "HP", ["ERRACTN"] = "HOLD", ["MAILOPTS"] = "13", ["NOTLEVEL"] = 3, ["SEPAR"] = "B",
            ["PJLOPTS"] = "3", ["FILTER2"] = "/opt/filters/pcl", ["F2DTYPE"] = "PCL", ["F2ARGS"] = "-q", ["COLOR"] = "Y"
        };
        foreach (var (key, value) in codes) server.Configuration[key] = value;
        server.Configuration["PrtName"] = "P1";
        server.Configuration["VPSID"] = "VPS1";
        server.Configuration["Revision"] = "42";
        server.Configuration["LICWARNINGS1"] = "Key expires soon";

        var config = await client.GetPrinterConfigurationAsync(uri, "VPS1", "P1");

        Assert.Equal(("VPS1", "P1"), (Value(server.Responder.Requests[^1], "VPSID"), Value(server.Responder.Requests[^1], "PrtName")));
        Assert.Equal(("P1", "VPS1", "42", "Key expires soon", true), (config.Name, config.ServerId, config.Revision, config.LicenseWarnings1, (bool)config.Color));
        Assert.Equal(CommunicationsTypeValue.TCPIP_IPP, config.CommunicationsType.Value);
        Assert.Equal(VpsxEncryptionDeviceType.HP, config.EncryptionDeviceType.Value);
        Assert.Equal(VpsxFilterErrorAction.Hold, config.ErrorAction.Value);
        Assert.Equal((true, true, false, NotifyWithValue.Headers, false),
            (config.MailOptions.NotifyWhenDelivered, config.MailOptions.NotifyWhenFailed, config.MailOptions.NotifyWhenDelayed, config.MailOptions.NotifyWith, config.MailOptions.ShowServerCommandsAndReplies));
        Assert.Equal(VpsxNotificationLevel.PrintCompletion, config.NotificationLevel.Value);
        Assert.Equal(SeparatorValue.Both, config.Separator.Value);
        Assert.Equal(("/opt/filters/pcl", "PCL", "-q"), (config.Filters[1].Command, config.Filters[1].DataType, config.Filters[1].Arguments));
        Assert.Null(config.Filters[0].Command);

        await client.SetPrinterConfigurationAsync(uri, config);

        var set = server.Responder.Requests[^1];
        Assert.Equal("VPSX_PrinterSet", set.Name.LocalName);
        Assert.Equal(codes.Select(c => $"{c.Key}={c.Value}"), codes.Keys.Select(k => $"{k}={Value(set, k)}"));
    }

    [Fact]
    public async Task PrinterUrlAndMib_AreReadForTheNamedPrinter()
    {
        var (server, client, uri) = await LoggedOnAsync();
        using var _ = server;
        server.Url["URL"] = "ipp://127.0.0.1:631/printers/P1";
        server.Url["Driver"] = "Generic PCL 6";
        server.Url["notify_enabled"] = true;
        foreach (var (key, value) in new Dictionary<string, object> { ["HostDesc"] = "Laser 9000", ["PrtErrors"] = 2, ["TotalPages"] = 1234, ["Color"] = true, ["Duplex"] = false })
            server.Mib[key] = value;
        server.MibLists["Console"] = [new() { ["Text"] = "READY" }, new() { ["Text"] = "Tray 2 low" }];
        server.MibLists["Inputs"] = [new() { ["Name"] = "Tray 1", ["MediaName"] = "A4", ["MaxCapacity"] = 250, ["CurrentLevel"] = 100 }];
        server.MibLists["Outputs"] = [new() { ["Name"] = "Bin", ["MaxCapacity"] = 150 }];
        server.MibLists["Interpreters"] = [new() { ["Desc"] = "PCL", ["Level"] = "6", ["Version"] = "1.0" }];
        server.MibLists["Supplies"] = [new() { ["Desc"] = "Black toner", ["Level"] = 40 }];

        var url = await client.GetPrinterUrlAsync(uri, "VPS1", "P1");
        Assert.Equal(("ipp://127.0.0.1:631/printers/P1", "Generic PCL 6", true), (url.Value, url.Driver, url.NotifyEnabled));
        Assert.Equal(("VPS1", "P1"), (Value(server.Responder.Requests[^1], "VPSID"), Value(server.Responder.Requests[^1], "PrtName")));

        var mib = await client.GetPrinterMibAsync(uri, "VPS1", "P1");
        Assert.Equal(("Laser 9000", 2, 1234, true, false), (mib.HostDescription, mib.PrinterErrors, mib.TotalPages, mib.Color, mib.Duplex));
        Assert.Equal(["READY", "Tray 2 low"], mib.Consoles.Select(c => c.Text));
        Assert.Equal(Row("Tray 1", "A4", 250, 100), Row(mib.Inputs[0].Name, mib.Inputs[0].MediaName, mib.Inputs[0].MaxCapacity, mib.Inputs[0].CurrentLevel));
        Assert.Equal(Row("Bin", 150), Row(mib.Outputs[0].Name, mib.Outputs[0].MaxCapacity));
        Assert.Equal(Row("PCL", "6", "1.0"), Row(mib.Interpreters[0].Description, mib.Interpreters[0].Level, mib.Interpreters[0].Version));
        Assert.Equal(Row("Black toner", 40), Row(mib.Supplies[0].Description, mib.Supplies[0].Level));
    }
}
