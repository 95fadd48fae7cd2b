/*
 * Contract the user-side service uses to ask the system service for printers, jobs, printer
 * installs and removals, policy, updates, audits and gateway data. Every member is asynchronous
 * and most return a model describing the outcome. GetStatusAsync requires a CancellationToken. The
 * members from PerformBootstrapRegistrationAsync onward take an optional one. The remaining
 * members take none.
 */
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.DSR;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;
using TALMEVIO.PersonalPrint.Service.Security;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public interface ISystemServiceIpc
{
    Task<ManagedJob> UpdatePrintJobAsync(ManagedJob job);
    /// <summary>
    /// onlyManaged defaults to false, so a call without arguments does not ask for the managed-only
    /// filter.
    /// </summary>
    Task<IEnumerable<ManagedPrinter>> GetPrintersAsync(bool onlyManaged = false);
    Task<ManagedPrinter> GetPrinterAsync(ManagedPrinterId id);
    Task<IEnumerable<ManagedPrinter>> GetDsrPrintersAsync();
    /// <summary>
    /// Plain job queries are scoped by session, while the DSR queries below are scoped by owner.
    /// </summary>
    Task<IEnumerable<ManagedJob>> GetJobsForPrinterAsync(string bucket, string printer, string session);
    Task<IEnumerable<ManagedJob>> GetAllJobsAsync(string session);
    Task<IEnumerable<ManagedJob>> GetDsrJobsForPrinterAsync(string bucket, string printer, string owner);
    Task<IEnumerable<ManagedJob>> GetAllDsrJobsAsync(string owner);
    Task<SubmitDirectSecureReleaseResult> SubmitLocalReleaseJob(string bucket, string printer, string jobId, ManagedPrinter targetPrinter);
    /// <summary>
    /// Returns no data; the job content reaches the caller only through the outputStream it
    /// supplies, with the token sent alongside.
    /// </summary>
    Task DownloadJobFileAsync(ManagedJob job, SystemServiceConnectionToken token, Stream outputStream);
    /// <summary>
    /// customTimeout is optional; leaving it null keeps whatever timeout the implementation uses.
    /// </summary>
    Task<ManagedPrinterInstall> InstallPrinterAsync(ManagedPrinterInstall managedPrinterInstall, TimeSpan? customTimeout = null);
    Task<ManagedPrinterInstall> UninstallPrinterAsync(ManagedPrinterInstall uninstall);
    Task<LocalPrinterChange> UninstallLocalPrinterAsync(LocalPrinterChange uninstall);
    Task<ManagedPrinterInstall> CleanupPrinterAsync(ManagedPrinterInstall uninstall);

    Task<ManagedPrinterPreInstall> PreInstallPrinterAsync(ManagedPrinterPreInstall postInstall);
    Task<Shutdown> ShutdownUserServiceAsync(Shutdown shutdown);
    Task<SystemServiceStatus> GetStatusAsync(CancellationToken cancellationToken);
    /// <summary>
    /// forceRefresh defaults to false; pass true to ask for fresh policy commands instead of any
    /// previously fetched ones.
    /// </summary>
    Task<Models.Print.Policy.PolicyPrinterCommands> GetPolicyCommandsAsync(bool forceRefresh = false);
    Task<Models.Print.Policy.PolicyData> GetPolicyDataAsync(bool forceRefresh = false);
    /// <summary>
    /// As with printer install, a null customTimeout leaves the timeout to the implementation.
    /// </summary>
    Task<SystemUpdate> StartSystemUpdateAsync(SystemUpdate update, TimeSpan? customTimeout = null);
    Task<AuditReport> StartAuditReportAsync(AuditReport report);
    Task<AuditRecordSubmitResult> SubmitAuditRecordAsync(Gateway.API.Models.Audit.AuditRecord record);
    Task<Models.Gateway.ClientConfig> GetGatewayClientConfigAsync();
    
    Task<SystemServiceRegistrationResult> PerformBootstrapRegistrationAsync(CancellationToken cancellationToken = default);
    Task CancelDirectSecureReleaseAsync(string bucket, string printer, string jobid, CancellationToken cancellationToken = default);
    Task<Gateway.API.Models.Remote.PpmBroker> GetBrokerStatusAsync(CancellationToken cancellationToken = default);
    Task<Models.Gateway.MFP.PendingManualDeploymentsResult> GetPendingManualDeploymentsAsync(CancellationToken cancellationToken = default);
    Task<Models.Gateway.MFP.ManualDeploymentResult> RegisterManualDeploymentAsync(Gateway.API.Models.MFP.MfpManualRegistrationRequest request, CancellationToken cancellationToken = default);
    Task<Models.Sys.UserServiceStartResult> EnsureUserServicesRunningAsync(CancellationToken cancellationToken = default);
}
