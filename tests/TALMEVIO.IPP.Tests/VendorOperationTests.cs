using System.Text;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
using TALMEVIO.IPP.VPSX;
using TALMEVIO.IPP.VPSX.DriverManagement;
using TALMEVIO.IPP.VPSX.PPQ;
using TALMEVIO.VPSX;

namespace TALMEVIO.IPP.Tests;

/// <summary>
/// The print-server operations sent through IPPClient to a loopback responder that answers with the
/// part's own Encoder.
/// </summary>
public class VendorOperationTests
{
    private sealed record Case(
        Func<Uri, Request> Request,
        Operation Operation,
        Func<Response> Response,
        Func<IIPPClient, Request, Task<Response>> Send,
        Action<Dictionary<string, string>, Response> Check);

    private static readonly string Download = Path.Combine(Path.GetTempPath(), $"ipp-ppq-{Guid.NewGuid():N}.bin");

    private static readonly Dictionary<string, Case> Cases = new()
    {
        ["GetPrinterList"] = new(
            u => new PrinterListRequest(u) { ArrayMax = 50, Search = "lab*", IncludePPQs = VpsxListOption.Yes },
            Operation.VpsxGetPrinters,
            () =>
            {
                var r = new PrinterListResponse { TcpHost = "node1" };
                r.Printers.Add(new Printer { Name = "p1", Color = true, QueuedJobs = 3 });
                return r;
            },
            async (c, q) => await c.GetPrinterList((PrinterListRequest)q),
            (wire, r) =>
            {
                Assert.Equal(("50", "lab*", "Yes"), (wire["arraymax"], wire["search"], wire["personalq"]));
                var p = ((PrinterListResponse)r).Printers.Single();
                Assert.Equal(("p1", true, 3, "node1"), (p.Name, p.Color, p.QueuedJobs, ((PrinterListResponse)r).TcpHost));
            }),
        ["GetJobs"] = new(
            u => new JobListRequest(u) { MyJobs = true, JobQueue = VpsxJobQueue.Output, PrintType = VpsxPrintType.PullPrint },
            Operation.VpsxGetJobs,
            () =>
            {
                var r = new JobListResponse();
                ((Job)r.CreateGroup(DelimiterTag.JobAttrs)).Owner = "alice";
                return r;
            },
            async (c, q) => await c.GetJobs((JobListRequest)q),
            (wire, r) =>
            {
                Assert.Equal(("Y", "Output", "Pull-Print"), (wire["myjobs"], wire["jobq"], wire["print-type"]));
                Assert.Equal("alice", ((JobListResponse)r).Jobs.Single().Owner);
            }),
        ["GetJob"] = new(
            u => new JobAttributesRequest(new Uri(u, "/vpsx/p1/17")),
            Operation.VpsxGetJobAttrs,
            () => new JobAttributesResponse { Job = { Owner = "bob" } },
            async (c, q) => await c.GetJob((JobAttributesRequest)q),
            (wire, r) =>
            {
                Assert.EndsWith("/vpsx/p1/17", wire["job-uri"]);
                Assert.Equal("bob", ((JobAttributesResponse)r).Job.Owner);
            }),
        ["CancelVpsxJob"] = new(
            u => new VPSX.CancelJobRequest(u),
            Operation.CancelJob,
            () => new Response(),
            async (c, q) => await c.CancelVpsxJob(q.OperationAttributes.Uri!, "ppm"),
            (wire, r) => Assert.Equal("ppm", wire["origin"])),
        ["GetDriver"] = new(
            u => new GetDriverRequest(u) { DriverIndexKey = "k1", PDMFixLevel = 7 },
            Operation.VpsxGetDriver,
            () => new GetDriverResponse { Driver = { PrinterModel = "M1" } },
            async (c, q) => await c.GetDriver((GetDriverRequest)q),
            (wire, r) =>
            {
                Assert.Equal("k1", wire["DriverIndexKey"]);
                Assert.Equal("M1", ((GetDriverResponse)r).Driver.PrinterModel);
            }),
        ["GetPrinterDriverInfo"] = new(
            u => new GetPrinterDriverInfoRequest(u) { Platform = "x64", InfoLevel = 2 },
            Operation.VpsxGetPrinterInstallInfo,
            () => new GetPrinterDriverInfoResponse { PrinterDriverInfo = { DriverName = "Drv" } },
            async (c, q) => await c.GetPrinterDriverInfo((GetPrinterDriverInfoRequest)q),
            (wire, r) =>
            {
                Assert.Equal("x64", wire["Platform"]);
                Assert.Equal("Drv", ((GetPrinterDriverInfoResponse)r).PrinterDriverInfo.DriverName);
            }),
        ["DownloadDriver"] = new(
            u => new DownloadDriverRequest(u) { DriverName = "Drv", InstallOSMajorVersion = 10 },
            Operation.VpsxDownloadDriver,
            () => new DownloadDriverResponse(new MemoryStream(Encoding.ASCII.GetBytes("CAB-DATA"))) { DriverCabFile = "d.cab" },
            async (c, q) =>
            {
                var content = new MemoryStream();
                var r = await c.DownloadDriver((DownloadDriverRequest)q, content);
                Assert.Equal("CAB-DATA", Encoding.ASCII.GetString(content.ToArray()));
                return r;
            },
            (wire, r) =>
            {
                Assert.Equal("Drv", wire["PrinterModel"]);
                Assert.Equal("d.cab", ((DownloadDriverResponse)r).DriverCabFile);
            }),
        ["DownloadPersonalQJob"] = new(
            u => new StartPPQDownloadRequest(u) { Printer = "p1", Recipient = "carol" },
            Operation.VpsxStartPPQDownload,
            () =>
            {
                var r = new StartPPQDownloadResponse(new MemoryStream(Encoding.ASCII.GetBytes("%PDF")));
                r.Printer.SetValue("PrinterHost", "host1");
                return r;
            },
            async (c, q) => await c.DownloadPersonalQJob((StartPPQDownloadRequest)q, Download),
            (wire, r) =>
            {
                Assert.Equal(("p1", "carol"), (wire["printer"], wire["recipient"]));
                Assert.Equal("host1", ((StartPPQDownloadResponse)r).Printer.GetText("PrinterHost"));
                Assert.Equal("%PDF", File.ReadAllText(Download));
                File.Delete(Download);
            }),
        ["StartPPQDownloadCancelled"] = new(
            u => new StartPPQDownloadCancelledRequest(u) { Printer = "p1", CancelReason = "user" },
            Operation.VpsxStartPPQDownloadCancelled,
            () => new Response(),
            async (c, q) => await c.SendRequest<Response>(q, default),
            (wire, r) => Assert.Equal("user", wire["cancel-reason"])),
    };

    public static TheoryData<string> Names => new(Cases.Keys);

    [Theory]
    [MemberData(nameof(Names))]
    public async Task Encodes_against_prototypes_and_decodes_the_answer(string name)
    {
        var c = Cases[name];
        using var server = new LoopbackIppServer();
        var request = c.Request(server.Uri("/vpsx/p1"));
        var expected = c.Response();
        expected.StatusCode = StatusCode.Ok;
        var serving = server.Serve(expected);
        using var client = new IPPClient();

        var response = await c.Send(client, request);
        await serving;

        Assert.Equal((short)c.Operation, (short)(server.Request[2] << 8 | server.Request[3]));
        var attrs = LoopbackIppServer.Attributes(server.Request).Where(a => a.Group == DelimiterTag.OperationAttrs).ToList();
        foreach (var a in attrs)
        {
            Assert.Equal(request.OperationAttributes.GetPrototype(a.Name)?.Metadata.ValueTag, a.Tag);
        }
        Assert.True(response.IsSuccess());
        c.Check(attrs.ToDictionary(a => a.Name, a => Encoding.UTF8.GetString(a.Value)), response);
    }
}
