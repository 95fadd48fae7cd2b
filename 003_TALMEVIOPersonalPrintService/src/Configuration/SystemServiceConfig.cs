/*
 * System service settings: the local HTTPS port behind Url, the IPP and LPR listener ports,
 * directories, audit, session event and gateway proxy options. IPP URIs for printers and jobs
 * point at IppPort on the loopback address, under /ipp/ on Windows and /ipp/cups/ elsewhere.
 */
using System.Runtime.InteropServices;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Configuration;

public class SystemServiceConfig
{
    public int Port { get; set; } = 20406;
    public string Url => $"https://127.0.0.1:{Port}";

    public bool NoZoneRestrictions { get; set; }

    public string? SpoolDirectory { get; set; }

    public string? PrinterDirectory { get; set; }

    public string? DriverDirectory { get; set; }

    public string? TempDirectory { get; set; }

    public TimeSpan? UpdateInterval { get; set; }

    public AuditConfiguration? Audit { get; set; }

    public int IppPort { get; set; } = 20407;

    public bool EnsureIppConformance { get; set; } = true;

    protected string GetIppUri(string relativePath) =>
        RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? $"http://127.0.0.1:{IppPort}/ipp/{relativePath.TrimStart('/')}" : $"http://127.0.0.1:{IppPort}/ipp/cups/{relativePath.TrimStart('/')}";

    public string GetIppUri(ManagedPrinterId printerId) => GetIppUri(printerId.GetRelativeUriPath());

    public string GetIppUri(ManagedJobId jobId) => GetIppUri(jobId.GetRelativeUriPath());

    public WindowsSessionEventsConfig? WindowsSessionEvents { get; set; }

    public ProxyConfig? GatewayProxy { get; set; }

    public int LprPort { get; set; } = 20408;

    public Uri MfpDeploymentServiceUrl { get; set; } = new("https://localhost/MFPsecure/SOAP");
}
