// Stand-in for the print server: its in-memory printers, print jobs and SOAP sessions, shared by the
// SOAP, IPP and LPR endpoints (and read by the gateway stand-in, which fronts the same print server).
using System.Collections.Concurrent;
using TALMEVIO.PDL;
using TALMEVIO.VPSX;

namespace TALMEVIO.Stubs.PrintServer;

public class StubJob
{
    public int Id { get; init; }
    public string GlobalId { get; init; } = "";
    public string Printer { get; init; } = "";
    public string Owner { get; set; } = "";
    public string? JobName { get; set; }
    public string? FileName { get; set; }
    public string? Host { get; set; }
    public string? DataType { get; set; }
    public int Copies { get; set; } = 1;
    public bool Color { get; set; }
    public bool Duplex { get; set; }
    public string? Delegate { get; set; }
    public string Origin { get; init; } = "IPP";
    public byte[] Data { get; init; } = [];
    /// <summary>The page count of Data, read with the project's own PDL parser when the job arrives.</summary>
    public int Pages { get; init; }
    /// <summary>The job's size when its data is held elsewhere (a Direct Secure Release job waits at the service); else the data's.</summary>
    public int? Size { get; set; }
    public DateTimeOffset Created { get; init; } = DateTimeOffset.UtcNow;
    public DateTimeOffset? Ended { get; set; }
    /// <summary>"Queued" until cancelled ("Cancelled") or printed elsewhere ("Printed"); the stand-in holds jobs for release and prints nothing.</summary>
    public string Status { get; set; } = "Queued";
    public bool IsActive => Status == "Queued";
}

public class PrintServerState
{
    private readonly ConcurrentDictionary<string, StubPrinterSettings> _printers = new(StringComparer.OrdinalIgnoreCase);
    private readonly List<StubJob> _jobs = new();
    private readonly ConcurrentDictionary<string, string> _sessions = new();
    private int _nextJobId;

    public PrintServerState(StubSettings settings)
    {
        Settings = settings;
        foreach (var p in settings.PrintServer.Printers)
        {
            AddOrUpdatePrinter(p);
        }
    }

    public StubSettings Settings { get; }

    public string IppBase => $"ipp://127.0.0.1:{Settings.PrintServer.HttpPort}";

    public string IppUrl(string printer) => $"{IppBase}/{Uri.EscapeDataString(printer)}";

    public string JobUrl(StubJob job) => $"{IppUrl(job.Printer)}/{job.GlobalId}";

    public void AddOrUpdatePrinter(StubPrinterSettings printer)
    {
        if (string.IsNullOrWhiteSpace(printer.Name))
        {
            throw new ArgumentException("A printer needs a name");
        }
        var added = !_printers.ContainsKey(printer.Name);
        _printers[printer.Name] = printer;
        if (added)
        {
            PrinterAdded?.Invoke(printer.Name);
        }
    }

    /// <summary>Raised with the name of each printer added after start-up.</summary>
    public event Action<string>? PrinterAdded;

    public bool RemovePrinter(string name) => _printers.TryRemove(name, out _);

    public IReadOnlyList<StubPrinterSettings> Printers => _printers.Values.OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase).ToList();

    public StubPrinterSettings? FindPrinter(string? name) => name != null && _printers.TryGetValue(name, out var p) ? p : null;

    public static VpsxDeviceProperties PropertiesOf(StubPrinterSettings p)
    {
        var props = VpsxDeviceProperties.None;
        if (p.Color) props |= VpsxDeviceProperties.Color;
        if (p.Duplex) props |= VpsxDeviceProperties.Duplex;
        if (p.Staple) props |= VpsxDeviceProperties.Staple;
        if (p.PullPrint) props |= VpsxDeviceProperties.PullPrint;
        if (p.PersonalQ) props |= VpsxDeviceProperties.PersonalQ;
        return props;
    }

    public static VpsxPrinterStatus StatusOf(StubPrinterSettings p) =>
        Enum.TryParse<VpsxPrinterStatus>(p.Status, true, out var s) ? s : VpsxPrinterStatus.Unknown;

    /// <summary>Install options: LPR printers are installed with the LPD option, the others print over IPP; device printers are direct.</summary>
    public static VpsxPrinterWindowsOptions WindowsOptionsOf(StubPrinterSettings p) =>
        (p.Lpr ? VpsxPrinterWindowsOptions.UseLpr : VpsxPrinterWindowsOptions.None)
        | (p.EnforcePolicies ? VpsxPrinterWindowsOptions.EnforceQueuePolicies : VpsxPrinterWindowsOptions.None)
        | (p.DeviceType != null ? VpsxPrinterWindowsOptions.IsDirectPrinter : VpsxPrinterWindowsOptions.None);

    /// <summary>Install PrinterType: a device printer's comm type, else the queue kind.</summary>
    public static string PrinterTypeOf(StubPrinterSettings p) => p.DeviceType ?? (p.PersonalQ ? "PERSONALQ" : "STANDARD");

    /// <summary>Install PrinterPort: a device printer's LPR queue, IPP endpoint or raw port; else the print server's.</summary>
    public int PrinterPortOf(StubPrinterSettings p) => p.DeviceType?.ToUpperInvariant() switch
    {
        null => Settings.PrintServer.HttpPort,
        var t when t.Contains("LPR") || t.Contains("LPD") => Settings.PrintServer.LprPort,
        var t when t.Contains("IPP") => Settings.PrintServer.HttpPort,
        _ => p.DevicePort
    };

    public static string PpdFileOf(StubPrinterSettings p) => p.Name + ".ppd";

    /// <summary>The printer's driver for CUPS: a PostScript PPD built from the printer's name and features.</summary>
    public static byte[] Ppd(StubPrinterSettings p)
    {
        var model = p.Driver ?? "Generic PostScript Printer";
        var ppd = new System.Text.StringBuilder()
            .Append("*PPD-Adobe: \"4.3\"\n*FormatVersion: \"4.3\"\n*FileVersion: \"1.0\"\n*LanguageVersion: English\n*LanguageEncoding: ISOLatin1\n")
            .Append($"*PCFileName: \"{PpdFileOf(p).ToUpperInvariant()}\"\n*Manufacturer: \"Generic\"\n*Product: \"({model})\"\n")
            .Append($"*ModelName: \"{model}\"\n*ShortNickName: \"{model}\"\n*NickName: \"{model} ({p.Name})\"\n")
            .Append("*PSVersion: \"(3010.000) 0\"\n*LanguageLevel: \"3\"\n")
            .Append($"*ColorDevice: {(p.Color ? "True" : "False")}\n*DefaultColorSpace: {(p.Color ? "RGB" : "Gray")}\n")
            .Append("*FileSystem: False\n*Throughput: \"1\"\n*LandscapeOrientation: Plus90\n*TTRasterizer: Type42\n")
            .Append("*OpenUI *PageSize: PickOne\n*OrderDependency: 10 AnySetup *PageSize\n*DefaultPageSize: A4\n")
            .Append("*PageSize A4/A4: \"<</PageSize[595 842]/ImagingBBox null>>setpagedevice\"\n")
            .Append("*PageSize Letter/Letter: \"<</PageSize[612 792]/ImagingBBox null>>setpagedevice\"\n*CloseUI: *PageSize\n")
            .Append("*OpenUI *PageRegion: PickOne\n*OrderDependency: 10 AnySetup *PageRegion\n*DefaultPageRegion: A4\n")
            .Append("*PageRegion A4/A4: \"<</PageSize[595 842]/ImagingBBox null>>setpagedevice\"\n")
            .Append("*PageRegion Letter/Letter: \"<</PageSize[612 792]/ImagingBBox null>>setpagedevice\"\n*CloseUI: *PageRegion\n")
            .Append("*DefaultImageableArea: A4\n*ImageableArea A4/A4: \"18 18 577 824\"\n*ImageableArea Letter/Letter: \"18 18 594 774\"\n")
            .Append("*DefaultPaperDimension: A4\n*PaperDimension A4/A4: \"595 842\"\n*PaperDimension Letter/Letter: \"612 792\"\n");
        if (p.Duplex)
        {
            ppd.Append("*OpenUI *Duplex/2-Sided Printing: PickOne\n*OrderDependency: 20 AnySetup *Duplex\n*DefaultDuplex: None\n")
                .Append("*Duplex None/Off: \"<</Duplex false>>setpagedevice\"\n*Duplex DuplexNoTumble/Long Edge: \"<</Duplex true/Tumble false>>setpagedevice\"\n")
                .Append("*Duplex DuplexTumble/Short Edge: \"<</Duplex true/Tumble true>>setpagedevice\"\n*CloseUI: *Duplex\n");
        }
        ppd.Append("*DefaultFont: Courier\n*Font Courier: Standard \"(002.004S)\" Standard ROM\n");
        return System.Text.Encoding.ASCII.GetBytes(ppd.ToString());
    }

    /// <summary>A stable hash of the PPD, so a changed printer gives a changed driver.</summary>
    public static int PpdHash(StubPrinterSettings p) =>
        BitConverter.ToInt32(System.Security.Cryptography.SHA256.HashData(Ppd(p)), 0) & int.MaxValue;

    public StubPrinterSettings? FindPrinterByPpd(string? ppdFile) =>
        ppdFile != null && ppdFile.EndsWith(".ppd", StringComparison.OrdinalIgnoreCase) ? FindPrinter(ppdFile[..^4]) : null;

    public StubJob AddJob(string printer, string origin, byte[] data, Action<StubJob> fill)
    {
        var id = Interlocked.Increment(ref _nextJobId);
        var job = new StubJob
        {
            Id = id,
            GlobalId = $"{Settings.PrintServer.ServerId}{id:D6}",
            Printer = printer,
            Origin = origin,
            Data = data,
            Pages = PagesOf(data)
        };
        fill(job);
        lock (_jobs)
        {
            _jobs.Add(job);
        }
        return job;
    }

    /// <summary>Pages of the data, counted as the service counts a spool file: PDLParser over the file.</summary>
    private static int PagesOf(byte[] data)
    {
        var path = Path.GetTempFileName();
        try
        {
            File.WriteAllBytes(path, data);
            return PDLParser.ParseAsync(path).GetAwaiter().GetResult().Pages;
        }
        finally
        {
            File.Delete(path);
        }
    }

    public List<StubJob> Jobs(Func<StubJob, bool> where)
    {
        lock (_jobs)
        {
            return _jobs.Where(where).ToList();
        }
    }

    public StubJob? FindJob(string printer, string idOrGlobalId)
    {
        lock (_jobs)
        {
            return _jobs.FirstOrDefault(j => j.Printer.Equals(printer, StringComparison.OrdinalIgnoreCase)
                && (j.GlobalId.Equals(idOrGlobalId, StringComparison.OrdinalIgnoreCase) || j.Id.ToString() == idOrGlobalId));
        }
    }

    public StubJob? FindJob(int id)
    {
        lock (_jobs)
        {
            return _jobs.FirstOrDefault(j => j.Id == id);
        }
    }

    /// <summary>Returns false when the job was no longer active.</summary>
    public bool CancelJob(StubJob job) => EndJob(job, "Cancelled");

    /// <summary>Ends an active job with the status ("Cancelled", or "Printed" elsewhere); returns false when it was no longer active.</summary>
    public bool EndJob(StubJob job, string status)
    {
        lock (_jobs)
        {
            if (!job.IsActive)
            {
                return false;
            }
            job.Status = status;
            job.Ended = DateTimeOffset.UtcNow;
            return true;
        }
    }

    public string OpenSession(string user)
    {
        var id = Convert.ToHexString(Guid.NewGuid().ToByteArray());
        _sessions[id] = user;
        return id;
    }

    public string? SessionUser(string? sessionId) => sessionId != null && _sessions.TryGetValue(sessionId, out var u) ? u : null;

    public bool CloseSession(string? sessionId) => sessionId != null && _sessions.TryRemove(sessionId, out _);

    /// <summary>Locations are the distinct printer and settings locations; "a/b" is a child of "a".</summary>
    public IEnumerable<string> Locations => _printers.Values.Select(p => p.Location).Concat(Settings.PrintServer.Locations.Select(l => l.Name))
        .Where(l => !string.IsNullOrEmpty(l)).Select(l => l!).Distinct(StringComparer.OrdinalIgnoreCase);
}
