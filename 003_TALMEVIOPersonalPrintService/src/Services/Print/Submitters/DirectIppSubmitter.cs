/*
 * Sends a print job to a printer over IPP, building the printer URI from the managed job's printer
 * definition. Before printing it can query the printer's attributes and hold the job back when the
 * printer is busy, stopped or not accepting jobs, recording a user-intervention status in the job
 * cache or, with no cache registered, on the job itself. Every outgoing request gets the printer's
 * certificate-validation setting and the configured timeout. Failures of any kind, including
 * exceptions, come back as an unsuccessful JobSubmitResult rather than being thrown.
 */
using System.Net.Sockets;
using TALMEVIO.IPP.Standard;
using TALMEVIO.Extensions;
using TALMEVIO.IPP;
using TALMEVIO.Logging;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

public class DirectIppSubmitter : IPrintSubmitter
{
    private readonly ILogger<DirectIppSubmitter> _logger;
    private readonly IOptionsMonitor<PrintingConfiguration> _printingOptions;
    private readonly HttpClient _httpClient;
    private readonly IServiceProvider _serviceProvider;

    /// <summary>
    /// Decides the URI scheme in SubmitAsync; the protected init setter lets a derived type set
    /// DirectIPPS to get https.
    /// </summary>
    public PrintProtocol Protocol { get; protected init; } = PrintProtocol.DirectIPP;

    public DirectIppSubmitter(ILogger<DirectIppSubmitter> logger, IOptionsMonitor<PrintingConfiguration> printingOptions, HttpClient httpClient, IServiceProvider serviceProvider)
    {
        _logger = logger;
        _printingOptions = printingOptions;
        _httpClient = httpClient;
        _serviceProvider = serviceProvider;
    }

    /// <summary>
    /// Flow: build the URI, pick the requesting user, check readiness, send Print-Job, then treat a
    /// busy reply as a wait rather than an error. The catch below also traps cancellation, so a
    /// cancelled token ends in a failed result instead of an exception.
    /// </summary>
    public async Task<JobSubmitResult> SubmitAsync(Stream source, ManagedJob job, CancellationToken cancellationToken = default)
    {
        try
        {
            _logger.LogTrace("DirectIPP Client - Initializing IPP.Standard.PrintJobRequest object");

            var uri = new UriBuilder
            {
                Scheme = Protocol == PrintProtocol.DirectIPPS ? "https" : "http",
                Host = job.Printer.PrinterTcpHost,
                Port = job.Printer.PrinterTcpPort,
                Path = job.Printer.PrinterTcpQueue
            }.Uri;

            _logger
                .WithProperty("uri", uri)
                .LogInformation("DirectIPP Client - Submitting print job");

            // The process user name is the fallback; an OWNER entry in the job's VPSX attributes
            // replaces it and is sent as the requesting user in both the status query and the
            // print request.
            var user = Environment.UserName;
            if (job.VpsxAttributes is not null && job.VpsxAttributes.TryGetValue("OWNER", out var owner))
            {
                user = owner;
            }

            // A new client is built for each job around the injected HttpClient, so each job sets
            // the preferred address family on its own client instance.
            var ippClient = new IPPClient(_httpClient)
            {
                PreferredAddressFamily = job.GetPrinterTcpFamily()
            };

            // When the printer is not ready, the job status has already been updated inside the
            // check, except on an error reply, and the returned message becomes the result's
            // status text.
            var (printerReady, statusMessage) = await IsPrinterReadyAsync(ippClient, uri, user, job, cancellationToken);
            if (!printerReady)
            {
                return new JobSubmitResult(false, statusMessage, null, false);
            }

            // The document name is cut to 255 bytes before it goes on the wire.
            var printJobRequest = ConfigureMessage(new PrintJobRequest(source, uri)
            {
                DocumentName = TrimString("document-name", job.Document, 255),
                RequestingUserName = user
            }, job.Printer);

            var response = await ippClient.PrintJob(printJobRequest, cancellationToken);
            // Busy is tested before ThrowIfFailed so a busy printer yields a user-intervention
            // wait and a plain failed result instead of an exception.
            if (response.StatusCode == TALMEVIO.IPP.StatusCode.ServerErrorBusy)
            {
                _logger
                    .WithProperty("statusCode", response.StatusCode)
                    .WithProperty("statusMessage", response.StatusMessage)
                    .WithProperty("detailedStatusMessage", response.DetailedStatusMessage)
                    .LogWarning("DirectIPP Client - Printer indicated it is busy - Waiting to print");

                await UpdateJobStatusAsync(
                    job,
                    PrintJobStatus.UserIntervention,
                    statusMessage: "Printer busy",
                    extendedStatusMessage: "Printer indicated it is busy - Waiting to print");

                return new JobSubmitResult(false, "Printer busy", null, false);
            }

            // Any other failure status throws here and is turned into a failed result by the catch
            // block.
            response.ThrowIfFailed();

            _logger
                .WithProperty("jobUri", response.Job.JobUri)
                .LogInformation("DirectIPP Client - IPP job sent successfully");

            return new JobSubmitResult(true, string.Empty, null, false)
            {
                JobURI = response.Job.JobUri.ToString()
            };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "DirectIPP Client - Failed to submit print job");

            // IPP-level exceptions are reported as a printer error; anything else, such as a
            // network failure, as a generic submit error, with the exception text as the detail.
            return new JobSubmitResult(false, ex is IPPException ? "Printer returned error" : "Error submitting print job", ex.Message, false);
        }
    }

    /// <summary>
    /// Returns (true, null) when checks are disabled globally or for this printer. Otherwise it
    /// sends Get-Printer-Attributes and tests, in order, busy, any other failure, stopped state and
    /// not accepting jobs; the first hit returns false with a short message. Busy, stopped and
    /// not-accepting also set UserIntervention on the job, while an error reply is only logged.
    /// </summary>
    private async Task<(bool ready, string? statusMessage)> IsPrinterReadyAsync(IIPPClient ippClient, Uri uri, string user, ManagedJob job, CancellationToken cancellationToken = default)
    {
        if (_printingOptions.CurrentValue?.DisableStatusChecks ?? false)
        {
            _logger.LogTrace("DirectIPP Client - Skipping IPP printer status checks due to Printing:DisableStatusChecks");
            return (true, null);
        }
        if (!job.Printer.CheckStatusBeforePrinting)
        {
            _logger
                .WithProperty("checkStatusBeforePrinting", job.Printer.CheckStatusBeforePrinting)
                .LogTrace("DirectIPP Client - Skipping IPP printer status checks due to printer definition");
            return (true, null);
        }

        // Adds the URI to every log entry written until the method returns.
        using var logScope = _logger
            .WithProperty("uri", uri)
            .BeginScope();

        var printerAttributesRequest = new GetPrinterAttributesRequest(uri)
        {
            RequestingUserName = user
        };
        var printerAttributesResponse = await ippClient.GetPrinterAttributes(ConfigureMessage(printerAttributesRequest, job.Printer), cancellationToken);
        if (printerAttributesResponse.StatusCode == TALMEVIO.IPP.StatusCode.ServerErrorBusy)
        {
            _logger
                .WithProperty("statusCode", printerAttributesResponse.StatusCode)
                .WithProperty("statusMessage", printerAttributesResponse.StatusMessage)
                .WithProperty("detailedStatusMessage", printerAttributesResponse.DetailedStatusMessage)
                .LogWarning("DirectIPP Client - Printer indicated it is busy - Waiting to print");

            await UpdateJobStatusAsync(
                job,
                PrintJobStatus.UserIntervention,
                statusMessage: "Printer busy",
                extendedStatusMessage: "Printer indicated it is busy - Waiting to print");

            return (false, "Printer busy");
        }
        // No job status update on this path; the caller gets only the generic message.
        if (!printerAttributesResponse.IsSuccess())
        {
            _logger
                .WithProperty("statusCode", printerAttributesResponse.StatusCode)
                .WithProperty("statusMessage", printerAttributesResponse.StatusMessage)
                .WithProperty("detailedStatusMessage", printerAttributesResponse.DetailedStatusMessage)
                .LogError("DirectIPP Client - Get-Printer-Attributes request returned an error code");

            return (false, "Printer returned error");
        }
        if (printerAttributesResponse.Printer.State == PrinterStateCode.Stopped)
        {
            _logger
                .WithProperty("state", printerAttributesResponse.Printer.State)
                .WithProperty("stateReasons", printerAttributesResponse.Printer.StateReasons)
                .WithProperty("stateMessage", printerAttributesResponse.Printer.StateMessage)
                .LogWarning("DirectIPP Client - Printer is stopped - Waiting to print");

            // The text comes from printer-state-reasons; for example a reason of media-jam-error
            // gives "Paper jam".
            var message = GetPrinterStoppedMessage(printerAttributesResponse.Printer);

            await UpdateJobStatusAsync(
                job,
                PrintJobStatus.UserIntervention,
                statusMessage: message,
                extendedStatusMessage: "Printer is stopped - Waiting to print");

            return (false, message);
        }
        if (!printerAttributesResponse.Printer.IsAcceptingJobs)
        {
            _logger
                .WithProperty("state", printerAttributesResponse.Printer.State)
                .WithProperty("stateReasons", printerAttributesResponse.Printer.StateReasons)
                .WithProperty("stateMessage", printerAttributesResponse.Printer.StateMessage)
                .LogWarning("DirectIPP Client - Printer indicated it is not accepting jobs - Waiting to print");

            await UpdateJobStatusAsync(
                job,
                PrintJobStatus.UserIntervention,
                statusMessage: "Not accepting jobs",
                extendedStatusMessage: "Printer indicated it is not accepting jobs - Waiting to print");

            return (false, "Not accepting jobs");
        }

        _logger
            .WithProperty("state", printerAttributesResponse.Printer.State)
            .WithProperty("stateReasons", printerAttributesResponse.Printer.StateReasons)
            .WithProperty("stateMessage", printerAttributesResponse.Printer.StateMessage)
            .WithProperty("isAcceptingJobs", printerAttributesResponse.Printer.IsAcceptingJobs)
            .LogDebug("DirectIPP Client - Confirmed printer is ready for print jobs");

        return (true, null);
    }

    /// <summary>
    /// Applies the per-printer TLS setting and the global timeout to a request and returns the same
    /// instance, so it can wrap a constructor call inline. A missing IPP section falls back to the
    /// timeout of a default IPPConfiguration.
    /// </summary>
    private TMsg ConfigureMessage<TMsg>(TMsg msg, ManagedPrinter printer) where TMsg : Message
    {
        msg.DisableCertificateValidation = !printer.IsPeerVerificationEnabled;
        msg.Timeout = (_printingOptions.CurrentValue?.IPP ?? new IPPConfiguration()).Timeout;

        return msg;
    }

    /// <summary>
    /// Resolves IJobCache from the service provider at call time; when none is registered, the job
    /// object is changed in place instead.
    /// </summary>
    private async Task UpdateJobStatusAsync(ManagedJob job, PrintJobStatus status, string? statusMessage = null, string? extendedStatusMessage = null)
    {
        var cache = _serviceProvider.GetService<IJobCache>();
        if (cache is null)
        {
            job.Status = status;
            job.StatusMessage = statusMessage;
            job.StatusMessage = extendedStatusMessage;
        }
        else
        {
            await cache.UpdateJobStatusAsync(job, status, statusMessage, extendedStatusMessage);
        }
    }

    /// <summary>
    /// Returns the text for the first state reason that maps to a known condition, scanning in the
    /// order the printer listed them and skipping null entries; with no match it returns "Printer
    /// stopped".
    /// </summary>
    private static string GetPrinterStoppedMessage(PrinterAttributes printer)
    {
        foreach (var reasonSpan in printer.StateReasons)
        {
            if (reasonSpan is not null)
            {
                var reason = reasonSpan.ToLowerInvariant();

                // Keywords must always be treated case-insensitive, and the
                // '-error', '-report', and '-warning' suffixes must be ignored when
                // comparing the keyword values of the 'printer-state-reasons'
                // attribute.

                if (reason.EndsWith("-error"))
                {
                    // Example: "media-empty-error" loses its suffix to become "media-empty", which
                    // maps to "Out of paper".
                    reason = reason[..(reason.Length - "-error".Length)];
                }
                if (reason.EndsWith("-warning"))
                {
                    reason = reason[..(reason.Length - "-warning".Length)];
                }
                if (reason.EndsWith("-report"))
                {
                    reason = reason[..(reason.Length - "-report".Length)];
                }

                var result = reason switch
                {
                    "media-needed" => "Out of paper",
                    "media-empty" => "Out of paper",
                    "media-jam" => "Paper jam",
                    "toner-empty" => "Out of ink/toner",
                    "marker-supply-empty" => "Out of ink/toner",
                    "input-tray-missing" => "Tray missing",
                    "output-tray-missing" => "Tray missing",
                    "output-area-full" => "Output tray full",
                    "spool-area-full" => "Disk full",
                    "door-open" => "Cover open",
                    "shutdown" => "Printer stopped",
                    "paused" => "Printer stopped",
                    _ => null
                };
                if (result is not null)
                {
                    return result;
                }
            }
        }

        return "Printer stopped";
    }

    /// <summary>
    /// Returns null for null input; otherwise the string is shortened by TruncateToByteLength, and
    /// a warning naming the attribute with both values is logged whenever the character count
    /// changed.
    /// </summary>
    private static string? TrimString(string attr, string? str, int maxBytes)
    {
        if (str is null)
        {
            return null;
        }

        var result = str.TruncateToByteLength(maxBytes);
        if (str.Length != result?.Length)
        {
            Log.Warn($"DirectIPP Client - Truncated IPP attribute {attr} from '{str}' to '{result}'");
        }

        return result;
    }
}
