using Microsoft.Extensions.DependencyInjection;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.Stubs;
using TALMEVIO.Stubs.PrintServer;

namespace TALMEVIO.PersonalPrint.Service.Tests;

/// <summary>
/// Print Jobs with a Direct Secure Release job waiting at the system service: the running user
/// service's job list combines it with the print server's GTWYDSR job, and keeps it (for Local
/// Release) when the print server's list fails.
/// </summary>
[Collection(ServiceCollection.Name)]
public class DsrJobListTests(ServiceFixture fixture)
{
    [Fact]
    public async Task WaitingDsrJob_IsCombinedWithTheServerJob_AndStaysWhenTheListFails()
    {
        var settings = new StubSettings();
        settings.PrintServer.Printers.Add(new StubPrinterSettings { Name = "PQ", PersonalQ = true });
        var printServer = await ServiceJobTests.StartPrintServerAsync(settings);
        using var scope = fixture.UserHost.Host.Services.CreateScope();
        var owner = (await scope.ServiceProvider.GetRequiredService<ILoginIdProvider>().GetLoginIdResultAsync(ActionRequiringRemoteAuth.VpsxIppQuery)).LoginId!;
        var state = printServer.Services.GetRequiredService<PrintServerState>();
        var serverJob = state.AddJob("PQ", "GTWYDSR", [], j => { j.Owner = owner; j.FileName = "Held report"; });
        var held = new ManagedJob
        {
            Id = new ManagedJobId("127.0.0.1", "PQ", serverJob.GlobalId), GlobalId = serverJob.GlobalId, IsGatewayDsr = true,
            Document = "Held report", VpsxAttributes = new() { ["OWNER"] = owner }
        };
        var dsrJobs = fixture.SystemHost.Host.Services.GetRequiredService<IDsrJobRepository>();
        await dsrJobs.AddOrUpdateAsync(held);
        var uri = state.IppUrl("PQ");

        try
        {
            var job = Assert.IsType<CombinedJob>(Assert.Single(await ListAsync(scope, uri), j => j.GlobalId == held.GlobalId));
            Assert.NotNull(job.VpsxPrintJob);
            Assert.Equal(held.Id, job.ManagedJob?.Id);
            // A search that leaves the server's job out leaves the held job out too, so it is never taken for local-only and deleted.
            Assert.DoesNotContain(await ListAsync(scope, uri, "no such document"), j => j.GlobalId == held.GlobalId);

            await printServer.StopAsync();
            var local = Assert.Single(await ListAsync(scope, uri), j => j.GlobalId == held.GlobalId);
            Assert.True(local.IsLocalOnlyGatewayDsr());
            Assert.Equal(held.Id, local.GetManagedJob()?.Id);
        }
        finally
        {
            await dsrJobs.DeleteAsync(held);
            await printServer.DisposeAsync();
        }
    }

    [Fact]
    public async Task NewRepositories_SavingFromManyThreadsAtOnce_AllFinish()
    {
        var services = fixture.SystemHost.Host.Services;
        var tickets = ActivatorUtilities.CreateInstance<LocalReleaseTicketRepository>(services);
        var jobs = ActivatorUtilities.CreateInstance<DsrJobRepository>(services);
        var ids = Enumerable.Range(0, 16).Select(_ => Guid.NewGuid().ToString("N")).ToList();
        var ticketList = ids.Select(id => new LocalReleaseTicket { GlobalId = id, Printer = "PQ", PersonalQ = "PQ", User = "alice" }).ToList();
        var jobList = ids.Select(id => new ManagedJob { Id = new ManagedJobId("127.0.0.1", "PQ", id), GlobalId = id, IsGatewayDsr = true }).ToList();

        try
        {
            await Task.WhenAll(ticketList.Select(t => (Task)Task.Run(() => tickets.AddOrUpdateAsync(t)))
                    .Concat(jobList.Select(j => (Task)Task.Run(() => jobs.AddOrUpdateAsync(j)))))
                .WaitAsync(TimeSpan.FromSeconds(30));
        }
        finally
        {
            ticketList.ForEach(t => tickets.DeleteAsync(t));
            jobList.ForEach(j => jobs.DeleteAsync(j));
        }
    }

    [Fact]
    public async Task LocalQueueFailure_IsReported_AndTheServerJobsStillArrive()
    {
        var settings = new StubSettings();
        settings.PrintServer.Printers.Add(new StubPrinterSettings { Name = "PQ", PersonalQ = true });
        await using var printServer = await ServiceJobTests.StartPrintServerAsync(settings);
        using var scope = fixture.UserHost.Host.Services.CreateScope();
        var owner = (await scope.ServiceProvider.GetRequiredService<ILoginIdProvider>().GetLoginIdResultAsync(ActionRequiringRemoteAuth.VpsxIppQuery)).LoginId!;
        var state = printServer.Services.GetRequiredService<PrintServerState>();
        var serverJob = state.AddJob("PQ", "GTWYDSR", [], j => j.Owner = owner);
        var source = ActivatorUtilities.CreateInstance<CombinedPrintJobSource>(scope.ServiceProvider, new FailingLocalQueue());
        var printer = new LocalVpsxPrinter { LocalPrinter = new LocalPrinter { FullName = "PQ" }, LocalVpsxPrinterMapping = new() { IsDirect = true } };
        var jobs = new List<IJob>();

        var result = await source.GetCombinedJobsAsync(printer, state.IppUrl("PQ"), new VpsxPrintJobPagingMask { JobStatus = JobStatusFilter.QueuedJobs },
            batch => { lock (jobs) jobs.AddRange(batch); return Task.CompletedTask; });

        Assert.IsType<IOException>(Assert.Single(result.Errors));
        Assert.Contains(jobs, j => j.GlobalId == serverJob.GlobalId);
    }

    private sealed class FailingLocalQueue : ILocalPrintJobSource
    {
        public IEnumerable<LocalPrintJob> GetJobs(string printer) => throw new IOException("spooler unavailable");
        public void PauseJob(LocalPrintJob job) { }
        public void RestartJob(LocalPrintJob job) { }
        public void ResumeJob(LocalPrintJob job) { }
        public void DeleteJob(LocalPrintJob job) { }
    }

    /// <summary>The list as Print Jobs loads it: every batch merged by the job combiner.</summary>
    private static async Task<List<IJob>> ListAsync(IServiceScope scope, string uri, string? search = null)
    {
        var jobs = new List<IJob>();
        var combiner = scope.ServiceProvider.GetRequiredService<IJobCombiner>();
        await scope.ServiceProvider.GetRequiredService<ICombinedPrintJobSource>().GetCombinedJobsAsync(null!, uri,
            new VpsxPrintJobPagingMask { JobStatus = JobStatusFilter.QueuedJobs, SearchText = search }, batch =>
            {
                lock (jobs) combiner.CombineJobs(jobs, batch);
                return Task.CompletedTask;
            });
        return jobs;
    }
}
