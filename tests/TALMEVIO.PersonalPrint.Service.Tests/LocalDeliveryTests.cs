using System.Net;
using Microsoft.Extensions.Logging.Abstractions;
using TALMEVIO.Cups;
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.Serialization;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using GatewayPrintJob = TALMEVIO.Gateway.API.Models.PrintServer.PrintJob;

namespace TALMEVIO.PersonalPrint.Service.Tests;

/// <summary>
/// Local delivery as the Print Jobs dialog starts it: the job is downloaded from the gateway, printed
/// on a local CUPS queue (cupsd on localhost:631, as .ci/run starts it) and reported delivered.
/// </summary>
public class LocalDeliveryTests
{
    [Fact]
    public async Task Job_IsDownloadedPrintedOnTheCupsQueueAndReportedDelivered()
    {
        var cups = new LocalCupsInterface();
        var queue = "ppmld-" + Guid.NewGuid().ToString("N")[..8];
        await cups.AddOrModifyDestinationAsync(queue, "ipp://127.0.0.1:8631/ipp/print", null, null, null, null, null, true, false);
        var requests = new List<string>();
        var gateway = new GatewayClient(new HttpClient(new Gateway(requests)), new GatewayUri(), new DefaultJsonObjectSerializer());
        var downloader = new JobDownloader(gateway, new CupsLocalDeliveryService(new HttpClient(), NullLogger<CupsLocalDeliveryService>.Instance), NullLogger<JobDownloader>.Instance);
        var updates = new List<(bool ServerProcessing, bool Complete)>();
        downloader.JobProgressUpdated += (_, s) => updates.Add((s.IsServerProcessing, s.IsComplete));
        var job = new VpsxPrintJob(new GatewayPrintJob
        {
            Uri = new Uri("ipp://127.0.0.1:5181/FLOOR1/VPSX1000007"), Id = 7, GlobalId = "VPSX1000007", FileName = "Held report", IsLocalDeliveryAllowed = true
        }, "alice");

        try
        {
            await downloader.StartDownloadAndPrintAsync(job, queue, null!, null!);

            // The dialog shows its first update ("Waiting for print server...") before any download progress.
            Assert.True(updates[0].ServerProcessing);
            Assert.True(updates[^1].Complete);
            Assert.Single(cups.GetJobs(queue));
            Assert.Equal(new[] { "GET /api/localDelivery/FLOOR1/7/download", "POST /api/localDelivery/FLOOR1/7 delivered" }, requests);
        }
        finally
        {
            await cups.DeleteDestinationAsync(queue);
        }
    }

    private sealed class GatewayUri : IServiceUriProvider
    {
        public Uri ServiceUri { get; } = new("http://gateway.test/");
    }

    /// <summary>Answers the download with a small PDF, the report with its body, and records each request.</summary>
    private sealed class Gateway(List<string> requests) : HttpMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken);
            requests.Add($"{request.Method} {request.RequestUri!.AbsolutePath}{(body.Contains("delivered") ? " delivered" : "")}");
            return new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = request.Method == HttpMethod.Post ? new StringContent(body) : new ByteArrayContent("%PDF-1.4\n%%EOF\n"u8.ToArray())
            };
        }
    }
}
