/*
 * Turns a completed managed job into an audit record and sends it to the system service over IPC.
 * Most fields are copied from the job and its printer; the machine's DNS host name fills both
 * Hostname and Server, and VpsxServer comes from the host of the configured gateway URL. A VPSX
 * "OWNER" attribute, when present, replaces the job's user name as owner before the record
 * filename is built from that owner. A failed submission is logged and not thrown.
 * IsEligibleProtocol lets a caller check the job's protocol first.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Audit;

internal class AuditRecordSubmitter : IAuditRecordSubmitter
{
    #region Dependencies

    private readonly ISystemServiceIpc systemServiceIpc;

    private readonly IOptionsMonitor<GeneralServiceConfig> generalOptions;

    private readonly ILogger<AuditRecordSubmitter> logger;

    private readonly TimeProvider timeProvider;

    #endregion

    public AuditRecordSubmitter(
        ISystemServiceIpc systemServiceIpc,
        IOptionsMonitor<GeneralServiceConfig> generalOptions,
        ILogger<AuditRecordSubmitter> logger,
        TimeProvider timeProvider)
    {
        this.systemServiceIpc = systemServiceIpc;
        this.generalOptions = generalOptions;
        this.logger = logger;
        this.timeProvider = timeProvider;
    }

    public async Task SubmitAsync(ManagedJob job)
    {
        logger.LogTrace("Submitting audit record for completed job");

        // PagesPrinted counts every copy, so 5 total pages with 3 copies gives 15. PrintedTime
        // falls back to the current local time when the job has no processing time, and VpsxServer
        // becomes an empty string when the config or its GatewayUrl is null.
        var auditRecord = new AuditRecord()
        {
            Printer = job.OSPrinterName,
            Document = job.Document,
            Pages = job.Pages,
            Copies = job.Copies,
            IsColor = job.IsColor,
            IsDuplex = job.IsDuplex,
            PagesPrinted = job.TotalPages * job.Copies,
            PaperSize = job.PaperSize,
            SizeInBytes = (int)job.FileSize,
            CreatedTime = job.CreationTime.ToLocalTime(),
            PrintedTime = job.ProcessingTime?.ToLocalTime() ?? this.timeProvider.GetLocalNow(),
            JobId = (int)job.OSJobId,
            Owner = job.UserName,
            Hostname = Dns.GetHostName(),
            Server = Dns.GetHostName(),
            Port = job.Printer.LocalPortName,
            Comment = job.Comment,
            Driver = job.Driver,
            Location = job.Location,
            VpsxServer = this.generalOptions.CurrentValue?.GatewayUrl?.Host ?? string.Empty,
            VpsxPrinter = job.Printer.VpsxPrinterName
        };

        // The override needs both a non-null attribute map and an "OWNER" key; otherwise the owner
        // stays job.UserName.
        if (job.VpsxAttributes != null)
        {
            if (job.VpsxAttributes.TryGetValue("OWNER", out var owner))
            {
                auditRecord.Owner = owner;
            }
        }

        // Records of one owner submitted in the same second collide.
        auditRecord.RecordFilename = $"{auditRecord.Owner}_{this.timeProvider.GetUtcNow():yyyyMMdd_HHmmss}";

        // The outcome is only inspected, so a failure leaves the caller unaware apart from the
        // error log.
        var result = await this.systemServiceIpc.SubmitAuditRecordAsync(auditRecord);

        if (!result.Successful)
        {
            this.logger.LogError("Audit record submission failed");
        }
    }

    /// <summary>
    /// Only LPR jobs produce audit records (the CUPS, Ja and Jc protocols it also named exist nowhere); any
    /// other protocol returns false.
    /// </summary>
    public bool IsEligibleProtocol(PrintProtocol protocol)
    {
        // A switch expression is used so that further protocols can be added as arms.
        return protocol switch
        {
            PrintProtocol.LPR => true,
            _ => false,
        };
    }
}
