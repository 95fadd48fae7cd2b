using System.Text;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.Standard;
using TALMEVIO.IPP.VPSX.PPQ;
using CollectionAttribute = TALMEVIO.IPP.Attributes.CollectionAttribute;

namespace TALMEVIO.IPP.Tests;

public class CodecTests
{
    private static async Task<byte[]> Encode(Message msg)
    {
        var ms = new MemoryStream();
        var written = await new Encoder().Encode(ms, msg);
        Assert.Equal(ms.Length, written);
        Assert.Equal(ms.Length, await new Encoder().CalculateLength(msg));
        return ms.ToArray();
    }

    private static async Task<T> Decode<T>(byte[] bytes, T msg) where T : Message
    {
        await new Decoder { EnsureConformance = true }.Decode(new MemoryStream(bytes), msg);
        return msg;
    }

    [Fact]
    public async Task Request_round_trips_with_rfc8010_framing()
    {
        var req = new GetJobsRequest(new Uri("ipp://127.0.0.1/ipp/print"))
        {
            RequestId = 42, Limit = 5, WhichJobs = GetJobsRequest.COMPLETED_JOBS, MyJobs = true,
            RequestedAttributes = ["job-id", "job-name"],
        };
        req.OperationAttributes.SetValue("requesting-user-name", new TextWithLanguage("Jörg", "de"));

        var bytes = await Encode(req);

        Assert.Equal(new byte[] { 1, 1, 0, 0x0A, 0, 0, 0, 42, 0x01, 0x47, 0, 18 }, bytes[..12]);
        var attrs = LoopbackIppServer.Attributes(bytes);
        Assert.Equal(("attributes-charset", ValueTag.Charset, "utf-8"), (attrs[0].Name, attrs[0].Tag, Encoding.ASCII.GetString(attrs[0].Value)));
        Assert.Equal(("attributes-natural-language", ValueTag.NaturalLang), (attrs[1].Name, attrs[1].Tag));
        var user = attrs.Single(a => a.Name == "requesting-user-name");
        Assert.Equal(ValueTag.NameWithLang, user.Tag);
        Assert.Equal(new byte[] { 0, 2, (byte)'d', (byte)'e', 0, 5 }.Concat(Encoding.UTF8.GetBytes("Jörg")), user.Value);
        Assert.Equal(new byte[] { 0, 0, 0, 5 }, attrs.Single(a => a.Name == "limit").Value);
        Assert.Equal(new byte[] { 1 }, attrs.Single(a => a.Name == "my-jobs").Value);

        var back = await Decode(bytes, new GetJobsRequest(new Uri("ipp://127.0.0.1/other")));
        Assert.Equal(Operation.GetJobs, (Operation)back.OperationOrStatus);
        Assert.Equal(42, back.RequestId);
        Assert.Equal(new Uri("ipp://127.0.0.1/ipp/print"), back.OperationAttributes.Uri);
        Assert.Equal((5, "completed", true), (back.Limit, back.WhichJobs, back.MyJobs));
        Assert.Equal(["job-id", "job-name"], back.RequestedAttributes);
        var name = (TextAttribute)back.OperationAttributes["requesting-user-name"]!;
        Assert.Equal(("Jörg", "de"), (name.Value, name.Language));
    }

    [Fact]
    public async Task Response_round_trips_printer_job_outofband_and_collection_values()
    {
        var time = new DateTimeOffset(2024, 3, 5, 14, 7, 9, 300, TimeSpan.FromMinutes(-330));
        var rsp = new GetPrinterAttributesResponse { StatusCode = StatusCode.Ok, RequestId = 9 };
        rsp.Printer.SetValue("printer-name", new TextWithLanguage("Drucker", "de"));
        rsp.Printer.State = PrinterStateCode.Idle;
        rsp.Printer.IsAcceptingJobs = true;
        rsp.Printer.CurrentTime = time;
        rsp.Printer.JobKOctetsSupported = new IntegerRange(0, 1000);
        rsp.Printer.ResolutionDefault = new Resolution(600, 300, Resolution.UnitType.DPC);
        rsp.Printer.OperationsSupported = [Operation.PrintJob, Operation.CancelJob];
        rsp.Printer.Add(OutOfBandAttribute.NoValue("printer-info"));
        var size = new Dictionary<string, IAttribute>
        {
            ["x-dimension"] = IntegerAttribute.Prototype("x-dimension").CloneWithValue(21000)!,
            ["y-dimension"] = IntegerAttribute.Prototype("y-dimension").CloneWithValue(29700)!,
        };
        var col = new Dictionary<string, IAttribute>
        {
            ["media-size"] = CollectionAttribute.Prototype("media-size").CloneWithValue(size)!,
            ["media-type"] = TextListAttribute.Prototype("media-type", ValueTag.Keyword).CloneWithValue(new[] { "stationery", "labels" })!,
        };
        rsp.Printer.Add(CollectionAttribute.Prototype("media-col-default").CloneWithValue(col)!);
        rsp.JobTemplate.Copies = 2;
        rsp.JobTemplate.PageRanges = [new IntegerRange(1, 3), new IntegerRange(5, 5)];
        rsp.JobTemplate.Sides = "two-sided-long-edge";

        var back = await Decode(await Encode(rsp), new GetPrinterAttributesResponse());

        Assert.True(back.IsSuccess());
        var p = back.Printer;
        Assert.Equal("Drucker (de)", p["printer-name"]!.ToString());
        Assert.Equal((PrinterStateCode.Idle, true, time), (p.State, p.IsAcceptingJobs, p.CurrentTime));
        Assert.Equal(TimeSpan.FromMinutes(-330), p.CurrentTime.Offset);
        Assert.Equal(new IntegerRange(0, 1000), p.JobKOctetsSupported);
        Assert.Equal(new Resolution(600, 300, Resolution.UnitType.DPC), p.ResolutionDefault);
        Assert.Equal([Operation.PrintJob, Operation.CancelJob], p.OperationsSupported!);
        Assert.Equal(OutOfBandValueType.NoValue, p.OutOfBandAttributes["printer-info"].ValueType);
        var media = Assert.IsType<CollectionAttribute>(p["media-col-default"]).Values.Single();
        var decodedSize = Assert.IsType<CollectionAttribute>(media["media-size"]).Values.Single();
        Assert.Equal((21000, 29700), (((IntegerAttribute)decodedSize["x-dimension"]).Value, ((IntegerAttribute)decodedSize["y-dimension"]).Value));
        Assert.Equal(ValueTag.Keyword, media["media-type"].Metadata.ValueTag);
        Assert.Equal("stationery, labels", media["media-type"].ToString());
        Assert.Equal((2, "two-sided-long-edge"), (back.JobTemplate.Copies, back.JobTemplate.Sides));
        Assert.Equal([new IntegerRange(1, 3), new IntegerRange(5, 5)], back.JobTemplate.PageRanges!);
    }

    [Fact]
    public async Task Successful_ok_code_without_a_member_decodes_as_success()
    {
        var rsp = new Response { OperationOrStatus = 0x0007, RequestId = 3 }; // successful-ok-events-complete

        var back = await Decode(await Encode(rsp), new Response());

        Assert.True(back.IsSuccess());
    }

    [Fact]
    public async Task Escaped_printer_uri_is_encoded_as_given()
    {
        var bytes = await Encode(new GetJobsRequest(new Uri("ipp://127.0.0.1/ipp/print%20two")) { RequestId = 1 });

        var uri = LoopbackIppServer.Attributes(bytes).Single(a => a.Name == "printer-uri");
        Assert.Equal("ipp://127.0.0.1/ipp/print%20two", Encoding.ASCII.GetString(uri.Value));
    }

    [Fact]
    public async Task Hold_job_until_is_encoded_as_a_keyword()
    {
        var req = new HoldJobRequest(new Uri("ipp://127.0.0.1/ipp/print/3")) { RequestId = 1, JobHoldUntil = HoldJobRequest.HoldUntilNight };

        var hold = LoopbackIppServer.Attributes(await Encode(req)).Single(a => a.Name == "job-hold-until");
        Assert.Equal((ValueTag.Keyword, "night"), (hold.Tag, Encoding.ASCII.GetString(hold.Value)));
    }

    [Fact]
    public async Task Queue_release_job_ids_round_trip_one_id_each()
    {
        var uri = new Uri("ipp://127.0.0.1/vpsx");
        var req = new StartPPQRequest(uri, "p1", "carol") { RequestId = 1, JobId = ["5", "7"] };

        var back = await Decode(await Encode(req), new StartPPQRequest(uri, null, null));

        Assert.Equal(["5", "7"], back.JobId!);
    }

    [Fact]
    public async Task Integer_or_range_set_keeps_a_range_as_a_range()
    {
        var rsp = new GetPrinterAttributesResponse { StatusCode = StatusCode.Ok, RequestId = 2 };
        rsp.Printer.SetValue("number-up-supported", new object[] { 1, new IntegerRange(4, 16) });

        var back = await Decode(await Encode(rsp), new GetPrinterAttributesResponse());

        var numberUp = (IntegerOrIntegerRangeListAttribute)back.Printer["number-up-supported"]!;
        Assert.Equal([1], numberUp.IntegerValues);
        Assert.Equal([new IntegerRange(4, 16)], numberUp.IntegerRangeValues);
    }

    [Theory]
    [InlineData(new byte[] { 0x01, 0x21, 0, 1, (byte)'n', 0, 2, 0, 1, 0x03 })]          // integer of 2 bytes
    [InlineData(new byte[] { 0x01, 0x35, 0, 1, (byte)'n', 0, 9, 0, 2, (byte)'d', (byte)'e', 0, 9, (byte)'x', 0x03 })] // inner length too long
    [InlineData(new byte[] { 0x01, 0x41, 0, 1, (byte)'n', 0, 20, (byte)'x' })]           // value cut off
    public async Task Malformed_response_raises_IPPException(byte[] groups)
    {
        var bytes = new byte[] { 1, 1, 0, 0, 0, 0, 0, 1 }.Concat(groups).ToArray();

        var ex = await Assert.ThrowsAsync<IPPException>(() => new Decoder().Decode(new MemoryStream(bytes), new Response()));
        Assert.Equal(StatusCode.ClientErrorBadRequest, ex.StatusCode);
    }
}
