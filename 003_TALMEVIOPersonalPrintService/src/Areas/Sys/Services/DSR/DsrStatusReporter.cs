using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Http;
using TALMEVIO.Logging.Structured;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;

/// <summary>
/// Provides means to report the status of DSR (Direct Secure Release) jobs to the gateway.
/// </summary>
public class DsrStatusReporter
{
    private readonly IGatewayClient _client;
    private readonly ILogger _logger;
    private readonly DirectSecureReleaseStatusReport _report;
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    private readonly CancellationTokenSource _cts = new();
    private Task? _periodicReportsTask;

    /// <summary>
    /// Initializes a new instance of the <see cref="DsrStatusReporter"/> class.
    /// </summary>
    /// <param name="client">The gateway client.</param>
    /// <param name="logger">The logger.</param>
    /// <param name="id">The release notification ID.</param>
    /// <param name="request">The release event holding the jobs requested to be released through this notification.</param>
    public DsrStatusReporter(IGatewayClient client, ILogger logger, string id, SecurePrintJobReleaseEvent request)
    {
        _client = client;
        _logger = logger;
        // Every requested job starts as "notificationReceived" so the first report lists all jobs
        // even before any status update.
        _report = new DirectSecureReleaseStatusReport { ReleaseNotificationId = id };
        
        foreach (SecurePrintReleasedJob job in request.Jobs)
        {
            _report.Jobs.Add(new DirectSecureReleaseStatusReportJob
            {
                GlobalId = job.GlobalId,
                Status = "notificationReceived"
            });
        }
    }

    /// <summary>
    /// Starts reporting the status of the release notification to the gateway.
    /// </summary>
    /// <remarks>This method initializes a background task that periodically reports the status of the release
    /// notification to the gateway.</remarks>
    /// <param name="interval">The interval at which to report the status.</param>
    public void StartPeriodicReports(TimeSpan interval)
    {
        // Only one periodic loop may run per reporter; starting twice throws.
        if (_periodicReportsTask != null)
        {
            throw new InvalidOperationException("Periodic reports are already running");
        }
        
        _logger.WithProperty("interval", interval)
            .LogTrace("Initializing periodic Direct Secure Release status reports");
        
        CancellationToken ct = _cts.Token;
        _periodicReportsTask = Task.Run(async () =>
        {
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    // The first report is sent after one interval, not at once.
                    await Task.Delay(interval, ct).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                
                // Don't capture exceptions thrown by SendReportAsync, as it is expected not to throw.
                await SendReportAsync(true, ct);
            }
        }, ct);
    }

    /// <summary>
    /// Stops reporting the status of the release notification to the gateway.
    /// </summary>
    public async Task StopPeriodicReportsAsync()
    {
        if (_periodicReportsTask == null)
        {
            throw new InvalidOperationException("Periodic reports have not been started");
        }
        
        // The token source is never reset, so after stopping, periodic reports cannot be restarted
        // on this instance.
        _cts.Cancel();
        await _periodicReportsTask.ConfigureAwait(false);
    }

    /// <summary>
    /// Updates job status.
    /// </summary>
    /// <param name="j">The job</param>
    public async Task UpdateJobAsync(DirectSecureReleaseStatusReportJob j)
    {
        // The semaphore guards the job list against the periodic loop reading it while it is
        // updated.
        await _semaphore.WaitAsync().ConfigureAwait(false);
        try
        {
            DirectSecureReleaseStatusReportJob? job = _report.Jobs.FirstOrDefault(x => j.GlobalId == x.GlobalId);
            // An update for a job not in the original request is appended rather than dropped.
            if (job == null)
            {
                _report.Jobs.Add(j);
                return;
            }

            job.Status = j.Status;
            job.ErrorCode = j.ErrorCode;
            job.ErrorDescription = j.ErrorDescription;
            job.PrintedBytes = j.PrintedBytes;
            job.PrintedPages = j.PrintedPages;
            job.PrintedColor = j.PrintedColor;
            job.PrintedDuplex = j.PrintedDuplex;
        }
        finally
        {
            _semaphore.Release();
        }
    }

    /// <summary>
    /// Sending a copy lets the HTTP call run without holding the lock and keeps later updates out
    /// of an in-flight report.
    /// </summary>
    private async Task<DirectSecureReleaseStatusReport> CloneLatestReportAsync()
    {
        await _semaphore.WaitAsync().ConfigureAwait(false);
        try
        {
            return new DirectSecureReleaseStatusReport
            {
                ReleaseNotificationId = _report.ReleaseNotificationId,
                Jobs = _report.Jobs.Select(x => new DirectSecureReleaseStatusReportJob
                {
                    GlobalId = x.GlobalId,
                    Status = x.Status,
                    ErrorCode = x.ErrorCode,
                    ErrorDescription = x.ErrorDescription,
                    PrintedBytes = x.PrintedBytes,
                    PrintedColor = x.PrintedColor,
                    PrintedDuplex = x.PrintedDuplex,
                    PrintedPages = x.PrintedPages,
                }).ToList()
            };
        }
        finally
        {
            _semaphore.Release();
        }
    }

    public async Task SetIncompleteJobsAsFailedAsync()
    {
        await _semaphore.WaitAsync().ConfigureAwait(false);

        try
        {
            // Jobs already "completed" keep their status; every other status, including
            // "notificationReceived", becomes "failed".
            foreach (var x in _report.Jobs.Where(x => x.Status != "completed"))
            {
                x.Status = "failed";
            }
        }
        finally
        {
            _semaphore.Release();
        }
    }

    public async Task SendReportAsync(bool periodic = false, CancellationToken cancellationToken = default)
    {
        // Errors are logged, never thrown, so callers and the periodic loop can rely on this
        // method not failing.
        DirectSecureReleaseStatusReport report = await CloneLatestReportAsync().ConfigureAwait(false);
        
        try
        {
            using IDisposable? scope = _logger
                .WithProperty("statuses", report.Jobs.Select(x => x.Status)).BeginScope();
                
            _logger.WithProperty("periodic", periodic).LogTrace("Sending DSR status report");

            await _client.PostObjectAsync<DirectSecureReleaseStatusReport, DirectSecureReleaseStatusReport>(
                "/api/printServer/dsr/status", report, cancellationToken: cancellationToken);

            _logger.WithProperty("periodic", periodic).LogInformation("Sent DSR status report");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to report DSR job status report");
        }
    }
}
