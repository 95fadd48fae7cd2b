/*
 * Root printing settings bound from configuration. They cover the default protocol, per-protocol
 * sections each pre-created with defaults, variable lists drawn from PJL, registry and claims, job
 * attributes, retry intervals and error popup options. Sections and lists are initialized so that
 * missing configuration leaves them non-null.
 */
using System.Collections.Concurrent;
using System.Net.Http.Headers;
using System.Net.NetworkInformation;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class PrintingConfiguration
{
    public PrintProtocol DefaultProtocol { get; set; }

    public TALMEVIOQueueConfiguration LRSQ { get; set; } = new();
    public DirectIPConfiguration DirectIP { get; set; } = new();

    public IPPConfiguration IPP { get; set; } = new();
    public LPRConfiguration LPR { get; set; } = new();
    /// <summary>
    /// Has its own LPRConfiguration instance, so direct LPR is tuned separately from queued LPR.
    /// </summary>
    public LPRConfiguration DirectLPR { get; set; } = new();
    public DsrConfiguration DSR { get; set; } = new();

    public SnmpConfiguration SNMP { get; set; } = new();

    public List<PjlVariable> PjlVariables { get; set; } = new();

    /// <summary>
    /// GetRetryInterval picks among these four by job status: 1 second for not accepting jobs, 5
    /// for busy, 10 for printer error states, and 30 seconds otherwise.
    /// </summary>
    public TimeSpan AutoRetryInterval { get; set; } = TimeSpan.FromSeconds(30);
    public TimeSpan ErrorStatusRetryInterval { get; set; } = TimeSpan.FromSeconds(10);
    public TimeSpan NotAcceptingJobsRetryInterval { get; set; } = TimeSpan.FromSeconds(1);
    public TimeSpan PrinterBusyRetryInterval { get; set; } = TimeSpan.FromSeconds(5);

    public List<RegistryVariable> RegistryVariables { get; set; } = new List<RegistryVariable>();

    public List<ClaimVariable> ClaimVariables { get; set; } = new List<ClaimVariable>();

    public List<JobAttribute> JobAttributes { get; set; } = new();

    public bool EnableDelegates { get; set; } = true;

    public int? MaxAutoRetries { get; set; }

    /// <summary>
    /// Address family name kept as a string; the default names IPv4.
    /// </summary>
    public string PrintServerAddressFamily { get; set; } = "AF_INET";

    public ErrorConfiguration Error { get; set; } = new();

    public bool DisableStatusChecks { get; set; }

    public bool RefreshGroupMembershipOnPrint { get; set; } = false;
}
