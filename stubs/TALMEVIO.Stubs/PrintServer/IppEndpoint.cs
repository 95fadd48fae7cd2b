// Stand-in for the print server's IPP endpoint (what 008/009 IPPClient and the IPP submitters call):
// IPP/1.1 over HTTP, decoded and encoded with the project's own TALMEVIO.IPP Decoder/Encoder and
// message classes, including the vendor operations, answered from PrintServerState.
using TALMEVIO.IPP;
using TALMEVIO.IPP.Standard;
using TALMEVIO.IPP.VPSX;
using TALMEVIO.IPP.VPSX.DriverManagement;
using TALMEVIO.IPP.VPSX.Version;
using TALMEVIO.VPSX;
using IppResponse = TALMEVIO.IPP.Response;
using IppStatus = TALMEVIO.IPP.StatusCode;
using VpsxJob = TALMEVIO.IPP.VPSX.Job;

namespace TALMEVIO.Stubs.PrintServer;

public class IppEndpoint(PrintServerState state, ILogger<IppEndpoint> logger)
{
    private const string AllPrinters = "all-printers";
    private readonly Encoder _encoder = new();
    private readonly Decoder _decoder = new();

    public async Task HandleAsync(HttpContext context)
    {
        var body = context.Request.Body;
        var hdr = new byte[8];
        var read = 0;
        while (read < hdr.Length)
        {
            var n = await body.ReadAsync(hdr.AsMemory(read), context.RequestAborted);
            if (n == 0) break;
            read += n;
        }
        if (read != hdr.Length)
        {
            context.Response.StatusCode = StatusCodes.Status400BadRequest;
            return;
        }

        var header = new Header
        {
            MajorVersion = hdr[0],
            MinorVersion = hdr[1],
            OperationOrStatus = TALMEVIO.IPP.ValueConverters.Int16Converter.Decode(hdr, 2),
            RequestId = TALMEVIO.IPP.ValueConverters.Int32Converter.Decode(hdr, 4)
        };
        var operation = (Operation)header.OperationOrStatus;
        var uri = new Uri($"http://{context.Request.Host}{context.Request.Path}");
        logger.LogInformation("IPP {Operation} {Uri}", operation, uri);

        IppResponse response;
        try
        {
            response = operation switch
            {
                Operation.PrintJob => await StandardPrintJobAsync(header, body, uri),
                Operation.VpsxPrintJob => await VpsxPrintJobAsync(header, body, uri),
                Operation.GetPrinterAttributes => await GetPrinterAttributesAsync(header, body, uri),
                Operation.VpsxGetPrinterAttrs => await VpsxGetPrinterAttrsAsync(header, body, uri),
                Operation.VpsxGetPrinterInstallInfo => await GetPrinterDriverInfoAsync(header, body, uri),
                Operation.VpsxGetCupsPrinterInstallInfo => await GetCupsDriverInfoAsync(header, body, uri),
                Operation.VpsxDownloadDriver => await DownloadDriverAsync(header, body, uri),
                Operation.GetJobs => await GetJobsAsync(header, body, uri),
                Operation.VpsxGetJobs => await VpsxGetJobsAsync(header, body, uri),
                Operation.GetJobAttributes => await GetJobAttributesAsync(header, body, uri),
                Operation.VpsxGetJobAttrs => await VpsxGetJobAttrsAsync(header, body, uri),
                Operation.CancelJob => await CancelJobAsync(header, body, uri),
                Operation.VpsxGetNodeAttr => await GetNodeAttrAsync(header, body, uri),
                _ => IppResponse.Error(IppStatus.ServerErrorOperationNotSupported, $"Unsupported operation specified: {header.OperationOrStatus}")
            };
        }
        catch (IPPException ex)
        {
            response = IppResponse.Error(ex.StatusCode, ex.Message);
        }

        response.MajorVersion = header.MajorVersion;
        response.MinorVersion = header.MinorVersion;
        response.RequestId = header.RequestId;

        context.Response.ContentType = "application/ipp";
        context.Response.ContentLength = await _encoder.CalculateLength(response);
        await _encoder.Encode(context.Response.Body, response);
    }

    private async Task<T> DecodeAsync<T>(Header header, Stream body, T request, bool withContent = false) where T : Request
    {
        request.OperationAttributes.Uri = null;
        request.MajorVersion = header.MajorVersion;
        request.MinorVersion = header.MinorVersion;
        request.OperationOrStatus = header.OperationOrStatus;
        request.RequestId = header.RequestId;
        await _decoder.Decode(body, request, pastHeader: true, skipContent: !withContent);
        return request;
    }

    private static string? PrinterNameOf(Uri? uri) =>
        uri == null ? null : Uri.UnescapeDataString(uri.AbsolutePath.Trim('/').Split('/')[0]);

    private StubPrinterSettings RequirePrinter(Uri? printerUri, Uri requestUri)
    {
        var name = PrinterNameOf(printerUri ?? requestUri);
        return state.FindPrinter(name)
            ?? throw new IPPException(IppStatus.ClientErrorNotFound, $"Printer {name} not defined");
    }

    private StubJob RequireJob(TALMEVIO.IPP.Attributes.OperationAttributeSet attrs, Uri requestUri)
    {
        StubJob? job = null;
        var jobAttrs = attrs as JobOperationAttributeSet;
        var jobUri = attrs.Uri;
        if (jobUri != null)
        {
            // job-uri: /{printer}/{global id or job id}
            var parts = jobUri.AbsolutePath.Trim('/').Split('/');
            if (parts.Length >= 2)
            {
                job = state.FindJob(Uri.UnescapeDataString(parts[0]), parts[1]);
            }
        }
        else if (jobAttrs?.JobId > 0)
        {
            var printer = PrinterNameOf(jobAttrs.PrinterUri ?? requestUri);
            job = state.FindJob(jobAttrs.JobId);
            if (job != null && !job.Printer.Equals(printer, StringComparison.OrdinalIgnoreCase))
            {
                job = null;
            }
        }
        else
        {
            throw new IPPException(IppStatus.ClientErrorBadRequest, "No job-uri or printer-uri and job-id in job operation attributes");
        }
        return job ?? throw new IPPException(IppStatus.ClientErrorNotFound, "Job not found");
    }

    private async Task<IppResponse> StandardPrintJobAsync(Header header, Stream body, Uri uri)
    {
        var data = new MemoryStream();
        var request = await DecodeAsync(header, body, new TALMEVIO.IPP.Standard.PrintJobRequest(data, uri), withContent: true);
        var printer = RequirePrinter(request.OperationAttributes.Uri, uri);
        var job = state.AddJob(printer.Name, "IPP", data.ToArray(), j =>
        {
            j.Owner = request.RequestingUserName ?? "";
            j.JobName = request.OperationAttributes.GetText("job-name");
            j.DataType = request.OperationAttributes.GetText("document-format");
            j.FileName = j.JobName;
        });
        var response = new TALMEVIO.IPP.Standard.PrintJobResponse { StatusCode = IppStatus.Ok };
        response.Job.JobUri = new Uri(state.JobUrl(job));
        response.Job.JobId = job.Id;
        response.Job.JobState = JobStateCode.PendingHeld;
        return response;
    }

    private async Task<IppResponse> VpsxPrintJobAsync(Header header, Stream body, Uri uri)
    {
        var data = new MemoryStream();
        var request = await DecodeAsync(header, body, new TALMEVIO.IPP.VPSX.PrintJobRequest(data, uri, new VpsxJob()), withContent: true);
        var printer = RequirePrinter(request.OperationAttributes.Uri, uri);
        var sent = request.Job;
        var job = state.AddJob(printer.Name, string.IsNullOrEmpty(sent.Origin) ? "IPP" : sent.Origin, data.ToArray(), j =>
        {
            j.Owner = !string.IsNullOrEmpty(sent.Owner) ? sent.Owner : request.RequestingUserName ?? "";
            j.JobName = sent.JobName;
            j.FileName = sent.FileName;
            j.Host = sent.Host;
            j.DataType = sent.DataType;
            j.Copies = sent.Copies > 0 ? sent.Copies : 1;
            j.Color = sent.Color;
            j.Duplex = sent.Duplex;
            j.Delegate = sent.Delegate;
        });
        var response = new TALMEVIO.IPP.VPSX.PrintJobResponse { StatusCode = IppStatus.Ok };
        response.Job.Uri = new Uri(state.JobUrl(job));
        response.Job.Id = job.Id;
        return response;
    }

    private async Task<IppResponse> GetPrinterAttributesAsync(Header header, Stream body, Uri uri)
    {
        var request = await DecodeAsync(header, body, new GetPrinterAttributesRequest(uri));
        var printer = RequirePrinter(request.OperationAttributes.Uri, uri);
        var status = PrintServerState.StatusOf(printer);
        var response = new GetPrinterAttributesResponse { StatusCode = IppStatus.Ok };
        var p = response.Printer;
        p.PrinterUriSupported = [new Uri(state.IppUrl(printer.Name))];
        p.UriSecuritySupported = ["none"];
        p.UriAuthenticationSupported = ["requesting-user-name"];
        p.Name = printer.Name;
        p.Location = printer.Location ?? "";
        p.Info = printer.LongName ?? printer.Name;
        p.MakeAndModel = printer.Driver ?? "Generic PostScript Printer";
        p.State = status switch
        {
            VpsxPrinterStatus.Printing or VpsxPrinterStatus.Converting or VpsxPrinterStatus.Connecting => PrinterStateCode.Processing,
            VpsxPrinterStatus.Stopped or VpsxPrinterStatus.Error or VpsxPrinterStatus.InterventionRequired => PrinterStateCode.Stopped,
            _ => PrinterStateCode.Idle
        };
        p.StateReasons = ["none"];
        p.IsAcceptingJobs = status != VpsxPrinterStatus.Stopped;
        p.QueuedJobCount = state.Jobs(j => j.IsActive && j.Printer == printer.Name).Count;
        p.ColorSupported = printer.Color;
        p.IppVersionsSupported = ["1.1"];
        p.OperationsSupported = [Operation.PrintJob, Operation.CancelJob, Operation.GetJobAttributes, Operation.GetJobs, Operation.GetPrinterAttributes];
        p.CharsetConfigured = "utf-8";
        p.CharsetSupported = ["utf-8"];
        p.NaturalLangConfigured = "en-us";
        p.GeneratedNaturalLangSupported = ["en-us"];
        p.DocumentFormatDefault = "application/octet-stream";
        p.DocumentFormatSupported = ["application/octet-stream", "application/postscript", "application/pdf", "application/vnd.hp-PCL"];
        return response;
    }

    private async Task<IppResponse> VpsxGetPrinterAttrsAsync(Header header, Stream body, Uri uri)
    {
        var request = await DecodeAsync(header, body, new PrinterAttributesRequest(uri));
        var printer = RequirePrinter(request.OperationAttributes.Uri, uri);
        var response = new PrinterAttributesResponse { StatusCode = IppStatus.Ok };
        var p = response.Printer;
        var active = state.Jobs(j => j.Printer == printer.Name);
        p.Uri = state.IppUrl(printer.Name);
        p.Name = printer.Name;
        p.LongName = printer.LongName;
        // The text form the client maps back to VpsxPrinterStatus ("IntReq" for intervention required).
        p.Status = PrintServerState.StatusOf(printer) == VpsxPrinterStatus.InterventionRequired ? "IntReq" : PrintServerState.StatusOf(printer).ToString();
        p.QueuedJobs = active.Count(j => j.IsActive);
        p.RetainedJobs = active.Count(j => !j.IsActive);
        p.StatusInfo = printer.Status;
        p.Location = printer.Location;
        p.Contact = printer.Contact;
        p.Department = printer.Department;
        p.Color = printer.Color;
        p.Duplex = printer.Duplex;
        p.Staple = printer.Staple;
        p.Group = printer.Group;
        p.Driver = printer.Driver;
        p.DnsName = "127.0.0.1";
        p.IpAddress = "127.0.0.1";
        return response;
    }

    private async Task<IppResponse> GetPrinterDriverInfoAsync(Header header, Stream body, Uri uri)
    {
        var request = await DecodeAsync(header, body, new GetPrinterDriverInfoRequest(uri));
        var printer = RequirePrinter(request.OperationAttributes.Uri, uri);
        var response = new GetPrinterDriverInfoResponse { StatusCode = IppStatus.Ok };
        var info = response.PrinterDriverInfo;
        info.PrinterType = printer.PersonalQ ? "PERSONALQ" : "STANDARD";
        info.VpsxID = state.Settings.PrintServer.ServerId;
        info.DriverName = printer.Driver ?? "Generic PostScript Printer";
        info.PrinterHost = "127.0.0.1";
        info.PrinterPort = state.Settings.PrintServer.HttpPort;
        info.LpdPort = state.Settings.PrintServer.LprPort;
        info.LrsqPort = state.Settings.PrintServer.HttpPort;
        info.WindowsPrinterOptions = (int)PrintServerState.WindowsOptionsOf(printer);
        info.RemoteQueue = printer.Name;
        info.PrinterURL = state.IppUrl(printer.Name);
        return response;
    }

    private async Task<IppResponse> GetCupsDriverInfoAsync(Header header, Stream body, Uri uri)
    {
        var request = await DecodeAsync(header, body, new GetCupsDriverInfoRequest(uri));
        var printer = RequirePrinter(request.OperationAttributes.Uri, uri);
        var response = new GetCupsDriverInfoResponse { StatusCode = IppStatus.Ok };
        var info = response.CupsDriverInfo;
        info.VpsxID = state.Settings.PrintServer.ServerId;
        info.PrinterURL = state.IppUrl(printer.Name);
        info.PPDFile = PrintServerState.PpdFileOf(printer);
        info.PPDFileHash = PrintServerState.PpdHash(printer);
        info.PrinterLongName = printer.LongName ?? printer.Name;
        info.PrinterLocation = printer.Location ?? "";
        info.PrinterTcpFamily = "AF_INET";
        info.LPDPort = state.Settings.PrintServer.LprPort;
        info.NoDriverDefined = false;
        info.PrinterType = PrintServerState.PrinterTypeOf(printer);
        info.PrinterHost = "127.0.0.1";
        info.PrinterPort = state.PrinterPortOf(printer);
        info.RemoteQueue = printer.Name;
        info.WindowsPrinterOptions = (int)PrintServerState.WindowsOptionsOf(printer);
        return response;
    }

    private async Task<IppResponse> DownloadDriverAsync(Header header, Stream body, Uri uri)
    {
        var request = await DecodeAsync(header, body, new DownloadDriverRequest(uri));
        var printer = state.FindPrinterByPpd(request.DriverName)
            ?? throw new IPPException(IppStatus.ClientErrorNotFound, $"Driver {request.DriverName} not defined");
        var ppd = PrintServerState.Ppd(printer);
        return new DownloadDriverResponse(new MemoryStream(ppd)) { StatusCode = IppStatus.Ok, DriverCabSize = ppd.Length, DriverCabFile = request.DriverName };
    }

    private IEnumerable<StubJob> JobsFor(Uri? printerUri, Uri requestUri, string? user, bool myJobs, bool activeOnly)
    {
        var name = PrinterNameOf(printerUri ?? requestUri);
        var all = AllPrinters.Equals(name, StringComparison.OrdinalIgnoreCase);
        if (!all)
        {
            RequirePrinter(printerUri, requestUri);
        }
        if (myJobs && string.IsNullOrEmpty(user))
        {
            throw new IPPException(IppStatus.ClientErrorBadRequest, "No requesting-user-name for my-jobs");
        }
        return state.Jobs(j => (all || j.Printer.Equals(name, StringComparison.OrdinalIgnoreCase))
            && (!myJobs || j.Owner.Equals(user, StringComparison.OrdinalIgnoreCase) || string.Equals(j.Delegate, user, StringComparison.OrdinalIgnoreCase))
            && (!activeOnly || j.IsActive));
    }

    private async Task<IppResponse> GetJobsAsync(Header header, Stream body, Uri uri)
    {
        var request = await DecodeAsync(header, body, new GetJobsRequest(uri));
        var completed = request.WhichJobs == GetJobsRequest.COMPLETED_JOBS;
        var jobs = JobsFor(request.OperationAttributes.Uri, uri, request.RequestingUserName, request.MyJobs, !completed)
            .Where(j => !completed || !j.IsActive);
        if (request.Limit > 0)
        {
            jobs = jobs.Take(request.Limit);
        }
        var response = new GetJobsResponse { StatusCode = IppStatus.Ok };
        foreach (var job in jobs)
        {
            var a = new JobAttributes();
            FillStandard(a, job);
            response.Jobs.Add(a);
        }
        return response;
    }

    private async Task<IppResponse> GetJobAttributesAsync(Header header, Stream body, Uri uri)
    {
        var request = await DecodeAsync(header, body, new GetJobAttributesRequest(uri));
        var job = RequireJob(request.OperationAttributes, uri);
        var response = new GetJobAttributesResponse { StatusCode = IppStatus.Ok };
        FillStandard(response.Job, job);
        return response;
    }

    private void FillStandard(JobAttributes a, StubJob job)
    {
        a.JobUri = new Uri(state.JobUrl(job));
        a.JobId = job.Id;
        a.JobPrinterUri = new Uri(state.IppUrl(job.Printer));
        a.JobName = job.JobName ?? job.FileName ?? "";
        a.JobOriginatingUserName = job.Owner;
        a.JobState = job.IsActive ? JobStateCode.PendingHeld : JobStateCode.Canceled;
        a.JobStateReasons = [job.IsActive ? "job-hold-until-specified" : "job-canceled-by-user"];
        a.Copies = job.Copies;
        a.JobKOctets = (job.Data.Length + 1023) / 1024;
    }

    private async Task<IppResponse> VpsxGetJobsAsync(Header header, Stream body, Uri uri)
    {
        // Decoded with a printer-uri of its own; all-printers in the path lists every printer.
        var request = await DecodeAsync(header, body, new JobListRequest(uri));
        var statusFilter = request.JobStatusQueued || request.JobStatusPrinted || request.JobStatusFailed;
        var jobs = JobsFor(request.OperationAttributes.Uri, uri, request.RequestingUserName, request.MyJobs, request.JobQueue == VpsxJobQueue.Active)
            .Where(j => request.JobQueue != VpsxJobQueue.Retained || !j.IsActive)
            .Where(j => !statusFilter || (request.JobStatusQueued && j.IsActive) || (request.JobStatusFailed && !j.IsActive))
            .Where(j => !request.DelegatedJobs || !string.IsNullOrEmpty(j.Delegate))
            .Where(j => string.IsNullOrEmpty(request.Search) || (j.FileName ?? "").Contains(request.Search, StringComparison.OrdinalIgnoreCase)
                || (j.JobName ?? "").Contains(request.Search, StringComparison.OrdinalIgnoreCase));
        jobs = request.SortOrder == VpsxSortOrder.Descending ? jobs.OrderByDescending(j => j.Id) : jobs.OrderBy(j => j.Id);
        jobs = jobs.Skip(Math.Max(request.Scroll, 0));
        if (request.ArrayMax > 0)
        {
            jobs = jobs.Take(request.ArrayMax);
        }
        var response = new JobListResponse { StatusCode = IppStatus.Ok, TcpHost = "127.0.0.1" };
        foreach (var job in jobs)
        {
            // CreateGroup is how a JobListResponse gains a job, for decoding and for encoding.
            FillVpsx((VpsxJob)response.CreateGroup(DelimiterTag.JobAttrs), job);
        }
        return response;
    }

    private async Task<IppResponse> VpsxGetJobAttrsAsync(Header header, Stream body, Uri uri)
    {
        var request = await DecodeAsync(header, body, new JobAttributesRequest(uri));
        var job = RequireJob(request.OperationAttributes, uri);
        var response = new JobAttributesResponse { StatusCode = IppStatus.Ok };
        FillVpsx(response.Job, job);
        return response;
    }

    private void FillVpsx(VpsxJob v, StubJob job)
    {
        v.Uri = new Uri(state.JobUrl(job));
        v.Id = job.Id;
        v.Status = job.Status;
        v.GlobalId = job.GlobalId;
        v.Copies = job.Copies;
        v.DataType = job.DataType;
        v.Bytes = job.Data.Length;
        v.Pages = job.Pages;
        v.Origin = job.Origin;
        v.JobName = job.JobName;
        v.FileName = job.FileName;
        v.Owner = job.Owner;
        v.Host = job.Host;
        v.CreationTimestamp = job.Created;
        v.RemoteJobId = job.Id.ToString();
        v.RemoteQueue = job.Printer;
        v.Color = job.Color;
        v.Duplex = job.Duplex;
        v.Delegate = job.Delegate;
        if (job.Ended != null)
        {
            v.ErrorTimestamp = job.Ended;
        }
    }

    private async Task<IppResponse> GetNodeAttrAsync(Header header, Stream body, Uri uri)
    {
        await DecodeAsync(header, body, new GetNodeAttrRequest(uri));
        // One node, so its own fix level is also the lowest of the group.
        var version = new VpsxVersion(state.Settings.PrintServer.FixLevel);
        return new GetNodeAttrResponse { StatusCode = IppStatus.Ok, VpsxFixLevel = version, VpsxFixLevelLowest = version };
    }

    private async Task<IppResponse> CancelJobAsync(Header header, Stream body, Uri uri)
    {
        // The vendor form is a superset of the standard one (message, origin).
        var request = await DecodeAsync(header, body, new TALMEVIO.IPP.VPSX.CancelJobRequest(uri));
        var job = RequireJob(request.OperationAttributes, uri);
        var user = request.OperationAttributes.RequestingUserName;
        if (!string.IsNullOrEmpty(user) && !job.Owner.Equals(user, StringComparison.OrdinalIgnoreCase)
            && !string.Equals(job.Delegate, user, StringComparison.OrdinalIgnoreCase))
        {
            return IppResponse.Error(IppStatus.ClientErrorNotAuthorized, $"{user} may not cancel a job of {job.Owner}");
        }
        if (!state.CancelJob(job))
        {
            return IppResponse.Error(IppStatus.ClientErrorNotPossible, "Job is not active");
        }
        return new IppResponse { StatusCode = IppStatus.Ok };
    }
}
