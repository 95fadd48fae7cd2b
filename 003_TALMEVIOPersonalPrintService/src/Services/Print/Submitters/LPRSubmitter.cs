using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.LPR;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

public class LPRSubmitter : IPrintSubmitter
{
    private readonly ILogger<LPRSubmitter> _logger;
    private readonly ISnmpPrinterStatusProvider _snmpStatusProvider;
    private readonly IOptionsMonitor<PrintingConfiguration> _config;

    public PrintProtocol Protocol { get; protected init; } = PrintProtocol.LPR;

    public LPRSubmitter(ILogger<LPRSubmitter> logger,
        IOptionsMonitor<PrintingConfiguration> config,
        ISnmpPrinterStatusProvider snmpStatusProvider)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        _config = config ?? throw new ArgumentNullException(nameof(config));
        _snmpStatusProvider = snmpStatusProvider ?? throw new ArgumentNullException(nameof(snmpStatusProvider));
    }

    private bool TryGetDestination(ManagedJob job, out string server, out int port, out string queue)
    {
        server = null;
        port = 0;
        queue = null;

        if (Protocol == PrintProtocol.DirectLPR)
        {
            server = job.Printer.PrinterTcpHost;
            port = job.Printer.PrinterTcpPort;
            if (!string.IsNullOrEmpty(job.Printer.PrinterTcpQueue))
                queue = job.Printer.PrinterTcpQueue;
        }
        else
        {
            var ippUrl = job.GetTargetIppUrl();
            try
            {
                var uri = new Uri(ippUrl);
                server = uri.Host;
                queue = uri.AbsolutePath.TrimStart('/');
                port = job.Printer.VpsxPort;
            }
            catch (Exception ex)
            {
                _logger.WithProperty("uri", ippUrl).LogError(ex, "LPR Client - Could not parse printer URI");
                return false;
            }
        }

        return true;
    }

    public async Task<JobSubmitResult> SubmitAsync(Stream source, ManagedJob job, CancellationToken cancellationToken = default)
    {
        if (!TryGetDestination(job, out var server, out var port, out var queue))
            return new JobSubmitResult(false, "Invalid print argument");
        if (Protocol == PrintProtocol.DirectLPR)
        {
            var snmpSubmitResult = await _snmpStatusProvider.GetSnmpStatusAsSubmitResult(job.Printer);
            if (!snmpSubmitResult.Successful)
                return snmpSubmitResult;
        }

        var lprClient = new LPRClient(server, port);
        ConfigureClient(lprClient, job);

        if (port == 0)
            port = 515;
        if (string.IsNullOrEmpty(queue))
            queue = "raw";

        var lprJob = GetLprJob(queue, source, job, job.VpsxAttributes ?? new());

        try
        {
            _logger.WithProperty("queue", queue).WithProperty("server", server).WithProperty("port", port).LogDebug("LPR Client - Attempting to send job via LPR");
            await lprClient.Print(lprJob, cancellationToken);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "LPR Client - Error printing job via LPR");
            return new JobSubmitResult(false, $"Error communicating with {(job.Printer.PrinterIsDirect ? "printer" : "print server")}", $"Error printing job via LPR\n\n{ex.Message}");
        }

        return new JobSubmitResult(true, job.Printer.PrinterIsDirect ? "Delivered to printer" : "Delivered to print server");
    }

    private void ConfigureClient(LPRClient client, ManagedJob job)
    {
        if ((Protocol == PrintProtocol.DirectLPR ? _config.CurrentValue?.DirectLPR : _config.CurrentValue?.LPR) is not { } c)
        {
            c = new();
        }

        client.ConnectTimeout = (int)c.ConnectionTimeout.TotalMilliseconds;
        client.SendTimeout    = (int)c.SendTimeout.TotalMilliseconds;
        client.ReceiveTimeout = (int)c.ReceiveTimeout.TotalMilliseconds;
        client.UseStandardClientPort = c.UseStandardClientPort;
        client.SendDataFileFirst     = c.SendDataFileFirst;

        if (Protocol == PrintProtocol.DirectLPR)
        {
            client.LengthMode = c.SendZeroDataLength
                ? LPRClient.DataFileLengthMode.Zero
                : LPRClient.DataFileLengthMode.FileSize;
            client.PreferredAddressFamily = job.GetPrinterTcpFamily();
        }
        else
        {
            client.LengthMode              = LPRClient.DataFileLengthMode.Unset;
            client.StringEncoding          = System.Text.Encoding.Default;
            client.AddCodePageToQueueName  = true;
            client.PreferredAddressFamily  = job.GetVpsxTcpFamily();
        }
    }

    private static LPRJob GetLprJob(string queue, Stream source, ManagedJob job, System.Collections.Generic.Dictionary<string, string> attributes)
    {
        return new LPRJob(queue, source, false)
        {
            JobNumber = (int)job.OSJobId,
            JobName   = GetAttributeOrDefault(attributes, "JOBNAME", job.Document),
            FileName  = GetAttributeOrDefault(attributes, "FILENAME", job.Document),
            User      = GetAttributeOrDefault(attributes, "OWNER", job.UserName),
            Title     = GetAttributeOrDefault(attributes, "TITLE", string.Empty),
            FileLength = job.FileSize
        };
    }

    private static string GetAttributeOrDefault(System.Collections.Generic.IReadOnlyDictionary<string, string> attrs, string attr, string defaultValue)
    {
        return attrs.ContainsKey(attr) ? attrs[attr] : defaultValue;
    }
}
