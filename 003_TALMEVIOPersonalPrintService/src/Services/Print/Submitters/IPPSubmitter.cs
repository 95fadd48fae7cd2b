using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Extensions;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.VPSX;
using TALMEVIO.Logging;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Runtime;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using TALMEVIO.Util;
using TALMEVIO.VPSX;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

public class IPPSubmitter : IPrintSubmitter
{
    private readonly ILogger<IPPSubmitter> _logger;
    private readonly IIPPClientProvider _clientProvider;
    private readonly IOptionsMonitor<PrintingConfiguration> _config;

    private const int MaxLenClassif    = 31;
    private const int MaxLenFilename   = 255;
    private const int MaxLenForm       = 8;
    private const int MaxLenFormat     = 16;
    private const int MaxLenFormDef    = 6;
    private const int MaxLenJobName    = 99;
    private const int MaxLenMailBcc    = 1920;
    private const int MaxLenMailCc     = 1920;
    private const int MaxLenMailCSet   = 40;
    private const int MaxLenMailFrom   = 60;
    private const int MaxLenMailReply  = 60;
    private const int MaxLenMailTo     = 1920;
    private const int MaxLenNotMail    = 60;
    private const int MaxLenOwner      = 127;
    private const int MaxLenPageDef    = 6;
    private const int MaxLenSepar      = 1;
    private const int MaxLenTitle      = 255;
    private const int MaxLenUData      = 60;
    private const int MaxLenDelegate   = 1024;
    private const int MaxLenOsVer      = 63;

    private static readonly IAttribute AwpsAppAttribute = TextAttribute.Prototype("app",     ValueTag.valueTagTextWithoutLanguage).CloneWithValue("awps");
    private static readonly IAttribute OsTypeAttribute  = TextAttribute.Prototype("ostype",  ValueTag.valueTagTextWithoutLanguage).CloneWithValue(TALMEVIO.Util.RuntimeInformationHelper.OsShortName);
    private static readonly IAttribute OsVersionAttribute = TextAttribute.Prototype("osver", ValueTag.valueTagTextWithoutLanguage).CloneWithValue(TALMEVIO.Util.RuntimeInformationHelper.FriendlyNameAndVersion.TruncateToByteLength(MaxLenOsVer, Encoding.UTF8));
    private static readonly IAttribute PpmVerAttribute  = TextAttribute.Prototype("ppmver",  ValueTag.valueTagTextWithoutLanguage).CloneWithValue(VersionHelper.ShortVersionString);

    public IPPSubmitter(
        ILogger<IPPSubmitter> logger,
        IIPPClientProvider clientProvider,
        IOptionsMonitor<PrintingConfiguration> config)
    {
        _logger = logger;
        _clientProvider = clientProvider;
        _config = config;
    }

    public PrintProtocol Protocol { get; protected set; }

    public async Task<JobSubmitResult> SubmitAsync(Stream source, ManagedJob job, CancellationToken cancellationToken = default)
    {
        var cIPP = _config.CurrentValue?.IPP ?? new IPPConfiguration();

        _logger.LogTrace("IPP Client - Initializing IPP.VPSX.Job object");

        var vpsxAttributes = job.VpsxAttributes ?? new Dictionary<string, string>();

        var fileName = vpsxAttributes.TryGetValue("FILENAME", out var fn) ? fn : job.Document;

        var ippJobRequest = new Job
        {
            FileName = TrimString("filename", fileName, MaxLenFilename)
        };

        // Add base attributes
        ippJobRequest.Add(AwpsAppAttribute);
        ippJobRequest.Add(OsTypeAttribute);
        ippJobRequest.Add(OsVersionAttribute);
        ippJobRequest.Add(PpmVerAttribute);

        _logger.LogTrace("IPP Client - Adding VPSX attributes to IPP job object");

        foreach (var (key, val) in vpsxAttributes.Where(kv => !"FILENAME".Equals(kv.Key, StringComparison.OrdinalIgnoreCase)))
        {
            SetAttribute(ippJobRequest, key, val);
        }

        try
        {
            _logger.LogTrace("IPP Client - Initializing IPP.VPSX.PrintJobRequest object");

            var urlBuilder = new UriBuilder(job.GetTargetIppUrl())
            {
                Scheme = Protocol == PrintProtocol.IPPS ? "https" : "http"
            };

            if (job.Printer.PrinterIsDirect)
            {
                urlBuilder.Host = job.Printer.PrinterTcpHost;
                urlBuilder.Port = job.Printer.PrinterTcpPort;
                urlBuilder.Path = job.Printer.PrinterTcpQueue;
            }
            else if (job.Printer.VpsxPort != 0)
            {
                urlBuilder.Port = job.Printer.VpsxPort;
            }
            else if (Protocol == PrintProtocol.IPPS)
            {
                _logger.LogWarning("IPP Client - Configured to use IPPS, but no VpsxPort is configured for printer");

                if (cIPP.AllowDowngrade)
                {
                    _logger.LogWarning("IPP Client - Downgrading from IPPS to IPP due to AllowDowngrade = true");
                    urlBuilder.Scheme = "http";
                }
                else
                {
                    _logger.LogError("IPP Client - Stopping print request due to configuration due to AllowDowngrade = false");
                    return new JobSubmitResult(false, "Print server does not support IPPS");
                }
            }

            if (job.Printer.IsDirectSecureRelease && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                urlBuilder.Host = "localhost";
                urlBuilder.Scheme = "http";
                urlBuilder.Path = "/" + job.Printer.VpsxPrinterName;
            }

            var ippReq = new PrintJobRequest(source, urlBuilder.Uri, ippJobRequest);

            _logger.WithProperty("uri", urlBuilder).LogInformation("IPP Client - Submitting print job");

            var response = await _clientProvider.UseIppClientAsync(async client =>
            {
                client.ValidateCertificates = job.Printer.IsPeerVerificationEnabled;
                client.PreferredAddressFamily = job.Printer.PrinterIsDirect
                    ? job.GetPrinterTcpFamily()
                    : job.GetVpsxTcpFamily();
                return await client.PrintJob(ippReq, cancellationToken);
            }, cancellationToken);

            response.ThrowIfFailed();

            _logger.WithProperty("jobUri", response.Job.Uri).LogInformation("IPP Client - IPP Job sent successfully");

            return new JobSubmitResult(true, string.Empty) { JobURI = response.Job.Uri.ToString() };
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "IPP Client - Failed to submit print job");
            return new JobSubmitResult(false, ex is IPPException
                ? "Print server returned error" : "Error submitting print job", ex.Message);
        }
    }

    // ── VPSX attribute helpers ────────────────────────────────────────────────

    private static void SetAttribute(Job job, string name, string val)
    {
        switch (name?.ToUpperInvariant())
        {
            case "CLASS":     job.JobClass = val;                                         break;
            case "CLASSIF":   job.Classification = TrimString("classif",   val, MaxLenClassif);  break;
            case "COPIES":    if (TryParseInt("copies",   val, out var copies))   job.Copies   = copies;  break;
            case "DELEGATE":  if (string.IsNullOrEmpty(val)) break; job.Delegate = TrimString(name, val, MaxLenDelegate); break;
            case "FILENAME":  job.FileName = TrimString("filename", val, MaxLenFilename);  break;
            case "FILETYPE":  job.DataType  = val;                                          break;
            case "FORM":      job.Form     = TrimString(name, val, MaxLenForm);             break;
            case "FORMAT":    job.Format   = TrimString(name, val, MaxLenFormat);             break;
            case "FORMDEF":   job.FormDef  = TrimString(name, val, MaxLenFormDef);            break;
            case "HOLD":      SetHold(job, val);                                            break;
            case "JOBNAME":   job.JobName  = TrimString(name, val, MaxLenJobName);           break;
            case "MAILBCC":   job.MailBCC  = TrimString(name, val, MaxLenMailBcc);           break;
            case "MAILCC":    job.MailCC   = TrimString(name, val, MaxLenMailCc);            break;
            case "MAILCSET":  job.MailCharset = TrimString(name, val, MaxLenMailCSet);       break;
            case "MAILFROM":  job.MailFrom = TrimString(name, val, MaxLenMailFrom);          break;
            case "MAILRPLY":  job.MailReply = TrimString(name, val, MaxLenMailReply);        break;
            case "MAILTO":    job.MailTo   = TrimString(name, val, MaxLenMailTo);            break;
            case "NOTLEVEL":  if (TryParseInt(name, val, out var lvl)) job.NotificationLevel = lvl; break;
            case "NOTMAIL":   job.NotificationEmail = TrimString(name, val, MaxLenNotMail);  break;
            case "OWNER":     job.Owner    = TrimString(name, val, MaxLenOwner);             break;
            case "PAGEDEF":   job.PageDef  = TrimString(name, val, MaxLenPageDef);           break;
            case "PAGERANGE": SetPageRange(job, val);                                         break;
            case "PAGES":     if (TryParseInt(name, val, out var pages))  job.Pages = pages;  break;
            case "PRIORITY":  if (TryParseInt(name, val, out var pri))    job.Priority = pri; break;
            case "QTIME":     job.QueueTime = val;                                            break;
            case "RMTQUEUE":
            case "RECIPIENT": job.RemoteQueue = val;                                          break;
            case "RETAIN":    if (TryParseInt(name, val, out var ret))    job.Retain = ret;    break;
            case "SEPAR":     job.Separator = TrimString(name, val, MaxLenSepar);             break;
            case "TITLE":     job.Title    = TrimString(name, val, MaxLenTitle);               break;
            case "UDATA1":    job.JobUDATA1 = TrimString(name, val, MaxLenUData);              break;
            case "UDATA2":    job.JobUDATA2 = TrimString(name, val, MaxLenUData);              break;
            case "UDATA3":    job.JobUDATA3 = TrimString(name, val, MaxLenUData);              break;
            case "UDATA4":    job.JobUDATA4 = TrimString(name, val, MaxLenUData);              break;
            case "UDATA5":    job.JobUDATA5 = TrimString(name, val, MaxLenUData);              break;
            case "UDATA6":    job.JobUDATA6 = TrimString(name, val, MaxLenUData);              break;
            case "UDATA7":    job.JobUDATA7 = TrimString(name, val, MaxLenUData);              break;
            case "UDATA8":    job.JobUDATA8 = TrimString(name, val, MaxLenUData);              break;
            case "UDATA9":    job.JobUDATA9 = TrimString(name, val, MaxLenUData);              break;
            case "UDATA10":   job.JobUDATA10 = TrimString(name, val, MaxLenUData);             break;
            case "UDATA11":   job.JobUDATA11 = TrimString(name, val, MaxLenUData);             break;
            case "UDATA12":   job.JobUDATA12 = TrimString(name, val, MaxLenUData);             break;
            case "UDATA13":   job.JobUDATA13 = TrimString(name, val, MaxLenUData);             break;
            case "UDATA14":   job.JobUDATA14 = TrimString(name, val, MaxLenUData);             break;
            case "UDATA15":   job.JobUDATA15 = TrimString(name, val, MaxLenUData);             break;
            case "UDATA16":   job.JobUDATA16 = TrimString(name, val, MaxLenUData);             break;
        }
    }

    private static string TrimString(string attr, string str, int maxBytes)
    {
        if (str == null) return null;
        var trimmed = str.TruncateToByteLength(maxBytes, Encoding.UTF8);
        if (str.Length != trimmed?.Length)
            Log.Warn($"IPP Client - Truncated IPP attribute {attr} from '{str}' to '{trimmed}'");
        return trimmed;
    }

    private static bool TryParseInt(string attr, string str, out int val)
    {
        if (!int.TryParse(str, out val))
        {
            Log.Warn($"IPP Client - Failed to convert IPP attribute {attr} from '{str}' to a valid integer");
            return false;
        }
        return true;
    }

    private static void SetHold(Job job, string val)
    {
        switch (val)
        {
            case "Y": job.Hold = VpsxHoldState.Hold;    break;
            case "N": job.Hold = VpsxHoldState.Release; break;
        }
    }

    private static void SetPageRange(Job job, string val)
    {
        var parts = (val ?? string.Empty).Split(new[] { '-' }, 2);
        if (parts.Length == 2 && int.TryParse(parts[0], out var start) && int.TryParse(parts[1], out var end))
        {
            job.StartPage = start;
            job.EndPage = end;
        }
        else
        {
            Log.Warn("IPP Client - Invalid PAGERANGE value: " + val);
        }
    }
}
