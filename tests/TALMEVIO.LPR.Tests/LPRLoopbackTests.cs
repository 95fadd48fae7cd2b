using System.Net.Sockets;
using System.Text;
using TALMEVIO.LPR;
using TALMEVIO.LPR.Commands;
using TALMEVIO.LPR.Commands.Job;

namespace TALMEVIO.LPR.Tests;

public class LPRLoopbackTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    [Theory]
    [InlineData(false, false, LPRClient.DataFileLengthMode.FileSize)]
    [InlineData(true, false, LPRClient.DataFileLengthMode.FileSize)]
    [InlineData(false, true, LPRClient.DataFileLengthMode.Unset)]
    [InlineData(false, false, LPRClient.DataFileLengthMode.Zero)]
    public async Task Print_DeliversControlAndDataFileIntoQueue(bool dataFileFirst, bool addCodePage, LPRClient.DataFileLengthMode mode)
    {
        using var lpd = new LoopbackServer();
        var queue = new MemoryQueue("lp");
        lpd.Server.AddQueue(queue);
        var client = lpd.CreateClient();
        client.SendDataFileFirst = dataFileFirst;
        client.AddCodePageToQueueName = addCodePage;
        client.LengthMode = mode;
        var data = Encoding.ASCII.GetBytes("%!PS\nshowpage\n");

        await client.Print(new LPRJob("lp", new MemoryStream(data)) { JobNumber = 42, JobName = "report", User = "alice", Title = "Quarterly", Host = "pc1" })
            .WaitAsync(Wait);

        var job = Assert.Single(queue.Enqueued);
        Assert.Equal(data, ((MemoryStream)job.SpoolStream).ToArray());
        Assert.Equal((42, "report", "alice", "Quarterly", "pc1"), (job.JobNumber, job.JobName, job.User, job.Title, job.Host));
        Assert.False(queue.Aborted.Task.IsCompleted);
    }

    [Fact]
    public async Task Print_FromStreamGivingShortReads_DeliversDataUnchanged()
    {
        using var lpd = new LoopbackServer();
        var queue = new MemoryQueue("lp");
        lpd.Server.AddQueue(queue);
        var data = Encoding.ASCII.GetBytes("%!PS\nshowpage\n");

        await lpd.CreateClient().Print(new LPRJob("lp", new TrickleStream(data))).WaitAsync(Wait);

        Assert.Equal(data, ((MemoryStream)Assert.Single(queue.Enqueued).SpoolStream).ToArray());
    }

    [Fact]
    public async Task DataFileZeroArrivingLate_IsConsumedAndJobIsQueued()
    {
        using var lpd = new LoopbackServer();
        var queue = new MemoryQueue("lp");
        lpd.Server.AddQueue(queue);

        using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
        {
            await socket.ConnectAsync("127.0.0.1", lpd.Port);
            using var str = new NetworkStream(socket);
            await new ReceivePrinterJob("lp").Write(str, Encoding.ASCII);
            Assert.Equal(0, str.ReadByte());
            await new ReceiveDataFile { FileLength = 3, JobNumber = 5, Host = "pc1" }.Write(str, Encoding.ASCII);
            Assert.Equal(0, str.ReadByte());
            await str.WriteAsync(new byte[] { 1, 2, 3 });
            await Task.Delay(200);
            await str.WriteAsync(new byte[] { 0 });
            Assert.Equal(0, str.ReadByte());
            var control = Encoding.ASCII.GetBytes("Hpc1\nPalice\n");
            await new ReceiveControlFile { FileLength = control.Length, JobNumber = 5, Host = "pc1" }.Write(str, Encoding.ASCII);
            Assert.Equal(0, str.ReadByte());
            await str.WriteAsync(control.Append((byte)0).ToArray());
            Assert.Equal(0, str.ReadByte());
            // The server queues the job after this last acknowledgement, then closes the connection.
            Assert.Equal(-1, str.ReadByte());
        }

        Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)Assert.Single(queue.Enqueued).SpoolStream).ToArray());
    }

    [Fact]
    public async Task QueueStatusRemoveAndPrintWaiting_ReachTheQueue()
    {
        using var lpd = new LoopbackServer();
        var queue = new MemoryQueue("lp");
        lpd.Server.AddQueue(queue);
        var client = lpd.CreateClient();

        Assert.Equal("short lp: 12,13\n", await client.GetQueueStatusShort("lp", ["12", "13"]).WaitAsync(Wait));
        Assert.Equal("long lp: \n", await client.GetQueueStatusLong("lp").WaitAsync(Wait));
        await client.RemoveJobs("lp", ["7", "8"], "bob").WaitAsync(Wait);
        await client.PrintAnyWaitingJobs("lp").WaitAsync(Wait);

        Assert.Equal(["remove bob 7,8", "print"], queue.Calls);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task UnknownQueue_IsRefusedUnlessDefaultQueueSet(bool withDefault)
    {
        using var lpd = new LoopbackServer();
        lpd.Server.AddQueue(new MemoryQueue("lp"));
        var fallback = new MemoryQueue("fallback");
        if (withDefault)
        {
            lpd.Server.DefaultQueue = fallback;
        }
        var client = lpd.CreateClient();

        var print = client.PrintAnyWaitingJobs("nosuchqueue").WaitAsync(Wait);

        if (withDefault)
        {
            await print;
            Assert.Equal(["print"], fallback.Calls);
        }
        else
        {
            var ex = await Assert.ThrowsAsync<Exception>(() => print);
            Assert.Contains("Invalid response (1)", ex.Message);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task ConnectionClosedMidJob_EndsInJobAborted(bool insideDataFile)
    {
        using var lpd = new LoopbackServer();
        var queue = new MemoryQueue("lp");
        lpd.Server.AddQueue(queue);

        using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
        {
            await socket.ConnectAsync("127.0.0.1", lpd.Port);
            using var str = new NetworkStream(socket);
            await new ReceivePrinterJob("lp").Write(str, Encoding.ASCII);
            Assert.Equal(0, str.ReadByte());
            if (insideDataFile)
            {
                // Announces 100 bytes, then sends 10 and hangs up.
                await new ReceiveDataFile { FileLength = 100, JobNumber = 5, Host = "pc1" }.Write(str, Encoding.ASCII);
                Assert.Equal(0, str.ReadByte());
                await str.WriteAsync(new byte[10]);
            }
        }

        var aborted = await queue.Aborted.Task.WaitAsync(Wait);
        Assert.Equal("lp", aborted.Queue);
        Assert.Empty(queue.Enqueued);
    }

    [Fact]
    public async Task QueueRejectingControlFile_ClientAbortsJob()
    {
        using var lpd = new LoopbackServer();
        var queue = new MemoryQueue("lp") { AcceptJobs = false };
        lpd.Server.AddQueue(queue);
        var client = lpd.CreateClient();

        var ex = await Assert.ThrowsAsync<Exception>(() => client.Print(new LPRJob("lp", new MemoryStream([1, 2, 3]))).WaitAsync(Wait));

        Assert.Contains("JOB CONTROL FILE", ex.Message);
        await queue.Aborted.Task.WaitAsync(Wait);
        Assert.Empty(queue.Enqueued);
    }

    /// <summary>A stream that returns at most five bytes per read, as a pipe or socket may.</summary>
    private sealed class TrickleStream(byte[] data) : MemoryStream(data)
    {
        public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 5));
    }
}
