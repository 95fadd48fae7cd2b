/*
 * Submits a file to a local CUPS printer as an IPP print job, declared as a PDF whatever the file
 * contains. The title defaults to the file name, and the printer's IPP URI is looked up through
 * CUPS. Progress is reported once before submission and once after the job is accepted. A failed
 * IPP response throws before the final progress report and the log entry.
 */
using TALMEVIO.Cups;
using TALMEVIO.IO;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Standard;
using TALMEVIO.Logging.Structured;
using System.Runtime.Versioning;

namespace TALMEVIO.PersonalPrint.Service.Services.Print;

[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
public class CupsLocalDeliveryService : ILocalDeliveryService
{
    private readonly HttpClient _httpClient;
    private readonly ILogger<CupsLocalDeliveryService> _logger;

    public CupsLocalDeliveryService(HttpClient httpClient, ILogger<CupsLocalDeliveryService> logger)
    {
        _httpClient = httpClient;
        _logger = logger;
    }

    public async Task PrintAsync(string path, string printer, string? title, IProgress<StreamProgress>? progress)
    {
        if (string.IsNullOrEmpty(printer))
        {
            throw new ArgumentException("Invalid printer");
        }

        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentException("Invalid file path");
        }

        title ??= Path.GetFileName(path);

        progress?.Report(new StreamProgress(1, 0));

        // A printer for which CUPS gives no IPP URI cannot be printed to locally, so the job is
        // refused here.
        var uri = await LocalCups.GetUriAsync(printer) ?? throw new ArgumentException("Printer does not support local IPP printing");

        var request = new PrintJobRequest(path, uri, null, null)
        {
            DocumentName = title,
            DocumentFormat = "application/pdf",
        };
        
        var client = new IPPClient(_httpClient);
        var response = await client.PrintJob(request);
        response.ThrowIfFailed();

        progress?.Report(new StreamProgress(1, 1));

        

        _logger.WithProperty("path", path)
            .WithProperty("printer", printer)
            .WithProperty("title", title)
            .WithProperty("jobUri", response.Job.JobUri)
            .LogInformation("Local Delivery job successfully submitted to CUPS");
    }
}
