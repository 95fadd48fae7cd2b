using System.Text;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Standard;

namespace TALMEVIO.IPP.Tests;

/// <summary>
/// IPPClient over HTTP against a real IPP printer (ippeveprinter) on localhost.
/// </summary>
public class IppClientTests(IppEveServer server) : IClassFixture<IppEveServer>
{
    [Fact]
    public async Task PrintJob_then_query_and_cancel_it()
    {
        using var client = new IPPClient();

        var printer = await client.GetPrinterAttributes(new GetPrinterAttributesRequest(server.PrinterUri));
        Assert.True(printer.IsSuccess());
        Assert.Equal("Test", printer.Printer.Name);
        Assert.Contains(Operation.PrintJob, printer.Printer.OperationsSupported!);
        Assert.True(printer.Printer.IsAcceptingJobs);

        var print = await client.PrintJob(new Standard.PrintJobRequest(new MemoryStream(Encoding.ASCII.GetBytes("hello\n")), server.PrinterUri)
        {
            JobName = "unit test",
            DocumentFormat = "text/plain",
        });
        Assert.Equal(StatusCode.Ok, print.StatusCode);
        var jobId = print.Job.JobId;
        Assert.True(jobId > 0);
        var jobUri = new Uri($"{server.PrinterUri}/{jobId}");

        var job = await client.GetJobAttributes(new GetJobAttributesRequest(jobUri));
        Assert.Equal(jobId, job.Job.JobId);
        Assert.Equal("unit test", job.Job.JobName);
        Assert.Contains(job.Job.JobState, new[] { JobStateCode.Pending, JobStateCode.Processing });

        var jobs = await client.GetJobs(new GetJobsRequest(server.PrinterUri) { WhichJobs = GetJobsRequest.NOT_COMPLETED_JOBS, MyJobs = false });
        Assert.Contains(jobs.Jobs, j => j.JobId == jobId);

        var cancel = await client.CancelJob(jobUri);
        Assert.True(cancel.IsSuccess());
    }

    [Fact]
    public async Task Second_request_leaves_a_pending_one_running()
    {
        using var slow = new LoopbackIppServer();
        using var fast = new LoopbackIppServer();
        using var client = new IPPClient { Timeout = 5000 };

        var pending = client.GetPrinterAttributes(new GetPrinterAttributesRequest(slow.Uri("/ipp/print")));
        var serving = fast.Serve(new GetPrinterAttributesResponse { StatusCode = StatusCode.Ok });
        Assert.True((await client.GetPrinterAttributes(new GetPrinterAttributesRequest(fast.Uri("/ipp/print")))).IsSuccess());
        await serving;
        serving = slow.Serve(new GetPrinterAttributesResponse { StatusCode = StatusCode.Ok });

        Assert.True((await pending).IsSuccess());
        await serving;
    }

    [Fact]
    public async Task NonSuccessStatus_reaches_the_caller()
    {
        using var client = new IPPClient();

        var cancel = await client.CancelJob(new Uri($"{server.PrinterUri}/987654"));

        Assert.False(cancel.IsSuccess());
        Assert.Equal(StatusCode.ClientErrorNotFound, cancel.StatusCode);
        Assert.Throws<IPPException>(cancel.ThrowIfFailed);
    }
}
