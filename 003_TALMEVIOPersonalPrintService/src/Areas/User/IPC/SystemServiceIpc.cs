using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.PersonalPrint.Service.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.DSR;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Security;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// Client of the running system service's REST API (https://127.0.0.1:&lt;System:Port&gt;/api/system/…),
/// used by the command line and the user service. Each request carries a freshly created system
/// token as bearer.
/// </summary>
public class SystemServiceIpc : ISystemServiceIpc
{
    /// <summary>
    /// The web defaults the system service's controllers use: camelCase names, read
    /// case-insensitively, enums as numbers.
    /// </summary>
    public static readonly JsonSerializerOptions IpcSerializerOptions = new(JsonSerializerDefaults.Web);

    /// <summary>
    /// Header carrying the user service connection token for job file downloads.
    /// </summary>
    internal const string ConnectionTokenHeader = "X-PersonalPrintService-ConnToken";

    private readonly HttpClient _client;
    private readonly ISystemTokenProvider _tokenProvider;

    public SystemServiceIpc(HttpClient client, ISystemTokenProvider tokenProvider)
    {
        _client = client ?? throw new ArgumentNullException(nameof(client));
        _tokenProvider = tokenProvider ?? throw new ArgumentNullException(nameof(tokenProvider));
    }

    public Task<ManagedJob> UpdatePrintJobAsync(ManagedJob job)
        => SendAsync<ManagedJob>(HttpMethod.Post, "api/system/printjob", job);

    public Task<IEnumerable<ManagedPrinter>> GetPrintersAsync(bool onlyManaged = false)
        => SendAsync<IEnumerable<ManagedPrinter>>(HttpMethod.Get, $"api/system/printer?onlyManaged={(onlyManaged ? "true" : "false")}");

    public Task<ManagedPrinter> GetPrinterAsync(ManagedPrinterId id)
        => SendAsync<ManagedPrinter>(HttpMethod.Get, $"api/system/printer/{Escape(id.Bucket)}/{Escape(id.PrinterName)}");

    public Task<IEnumerable<ManagedPrinter>> GetDsrPrintersAsync()
        => SendAsync<IEnumerable<ManagedPrinter>>(HttpMethod.Get, "api/system/dsrprinter");

    public Task<IEnumerable<ManagedJob>> GetJobsForPrinterAsync(string bucket, string printer, string session)
        => SendAsync<IEnumerable<ManagedJob>>(HttpMethod.Get, $"api/system/printjob/{Escape(bucket)}/{Escape(printer)}/{Escape(session)}");

    public Task<IEnumerable<ManagedJob>> GetAllJobsAsync(string session)
        => SendAsync<IEnumerable<ManagedJob>>(HttpMethod.Get, $"api/system/printjob/all/{Escape(session)}");

    public Task<IEnumerable<ManagedJob>> GetDsrJobsForPrinterAsync(string bucket, string printer, string owner)
        => SendAsync<IEnumerable<ManagedJob>>(HttpMethod.Get, $"api/system/dsr/job/{Escape(bucket)}/{Escape(printer)}/{Escape(owner)}");

    public Task<IEnumerable<ManagedJob>> GetAllDsrJobsAsync(string owner)
        => SendAsync<IEnumerable<ManagedJob>>(HttpMethod.Get, $"api/system/dsr/job/all/{Escape(owner)}");

    public Task<SubmitDirectSecureReleaseResult> SubmitLocalReleaseJob(string bucket, string printer, string jobId, ManagedPrinter targetPrinter)
        => SendAsync<SubmitDirectSecureReleaseResult>(HttpMethod.Post, $"api/system/dsr/print/{Escape(bucket)}/{Escape(printer)}/{Escape(jobId)}", targetPrinter);

    public async Task DownloadJobFileAsync(ManagedJob job, SystemServiceConnectionToken token, Stream outputStream)
    {
        var id = job.Id;
        using var request = CreateRequest(HttpMethod.Get,
            $"api/system/printjob/download/{Escape(id.PrinterId.Bucket)}/{Escape(id.PrinterId.PrinterName)}/{Escape(id.JobId)}");
        request.Headers.Add(ConnectionTokenHeader, token.ToString());

        using var response = await _client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
        response.EnsureSuccessStatusCode();
        await response.Content.CopyToAsync(outputStream);
    }

    public Task<ManagedPrinterInstall> InstallPrinterAsync(ManagedPrinterInstall managedPrinterInstall, TimeSpan? customTimeout = null)
        => SendAsync<ManagedPrinterInstall>(HttpMethod.Post, "api/system/printerinstall", managedPrinterInstall, customTimeout);

    public Task<ManagedPrinterInstall> UninstallPrinterAsync(ManagedPrinterInstall uninstall)
        => SendAsync<ManagedPrinterInstall>(HttpMethod.Delete, "api/system/printerinstall", uninstall);

    public Task<LocalPrinterChange> UninstallLocalPrinterAsync(LocalPrinterChange uninstall)
        => SendAsync<LocalPrinterChange>(HttpMethod.Delete, "api/system/printerinstall/local", uninstall);

    public Task<ManagedPrinterInstall> CleanupPrinterAsync(ManagedPrinterInstall uninstall)
        => SendAsync<ManagedPrinterInstall>(HttpMethod.Delete, "api/system/printerinstall/cleanup", uninstall);

    public Task<ManagedPrinterPreInstall> PreInstallPrinterAsync(ManagedPrinterPreInstall postInstall)
        => SendAsync<ManagedPrinterPreInstall>(HttpMethod.Post, "api/system/printerpreinstall", postInstall);

    public Task<Shutdown> ShutdownUserServiceAsync(Shutdown shutdown)
        => SendAsync<Shutdown>(HttpMethod.Post, "api/system/shutdown/UserService", shutdown);

    public Task<SystemServiceStatus> GetStatusAsync(CancellationToken cancellationToken)
        => SendAsync<SystemServiceStatus>(HttpMethod.Get, "api/system/status", cancellationToken: cancellationToken);

    public Task<Models.Print.Policy.PolicyPrinterCommands> GetPolicyCommandsAsync(bool forceRefresh = false)
        => SendAsync<Models.Print.Policy.PolicyPrinterCommands>(HttpMethod.Get, $"api/system/policy/commands?forceRefresh={(forceRefresh ? "true" : "false")}");

    public Task<Models.Print.Policy.PolicyData> GetPolicyDataAsync(bool forceRefresh = false)
        => SendAsync<Models.Print.Policy.PolicyData>(HttpMethod.Get, $"api/system/policy/data?forceRefresh={(forceRefresh ? "true" : "false")}");

    public Task<SystemUpdate> StartSystemUpdateAsync(SystemUpdate update, TimeSpan? customTimeout = null)
        => SendAsync<SystemUpdate>(HttpMethod.Post, "api/system/systemupdate", update, customTimeout);

    public Task<AuditReport> StartAuditReportAsync(AuditReport report)
        => SendAsync<AuditReport>(HttpMethod.Post, "api/system/auditreport", report);

    public Task<AuditRecordSubmitResult> SubmitAuditRecordAsync(Gateway.API.Models.Audit.AuditRecord record)
        => SendAsync<AuditRecordSubmitResult>(HttpMethod.Post, "api/system/auditsubmit", record);

    public Task<Models.Gateway.ClientConfig> GetGatewayClientConfigAsync()
        => SendAsync<Models.Gateway.ClientConfig>(HttpMethod.Get, "api/system/clientconfig");

    public Task<SystemServiceRegistrationResult> PerformBootstrapRegistrationAsync(CancellationToken cancellationToken = default)
        => SendAsync<SystemServiceRegistrationResult>(HttpMethod.Post, "api/system/registration/bootstrap", cancellationToken: cancellationToken);

    public async Task CancelDirectSecureReleaseAsync(string bucket, string printer, string jobid, CancellationToken cancellationToken = default)
    {
        using var request = CreateRequest(HttpMethod.Delete, $"api/system/dsr/{Escape(bucket)}/{Escape(printer)}/{Escape(jobid)}");
        using var response = await _client.SendAsync(request, cancellationToken);
        response.EnsureSuccessStatusCode();
    }

    public Task<Gateway.API.Models.Remote.PpmBroker> GetBrokerStatusAsync(CancellationToken cancellationToken = default)
        => SendAsync<Gateway.API.Models.Remote.PpmBroker>(HttpMethod.Get, "api/system/broker", cancellationToken: cancellationToken);

    public Task<Models.Gateway.MFP.PendingManualDeploymentsResult> GetPendingManualDeploymentsAsync(CancellationToken cancellationToken = default)
        => SendAsync<Models.Gateway.MFP.PendingManualDeploymentsResult>(HttpMethod.Get, "api/system/manualdeployment/pending", cancellationToken: cancellationToken);

    public Task<Models.Gateway.MFP.ManualDeploymentResult> RegisterManualDeploymentAsync(Gateway.API.Models.MFP.MfpManualRegistrationRequest request, CancellationToken cancellationToken = default)
        => SendAsync<Models.Gateway.MFP.ManualDeploymentResult>(HttpMethod.Post, "api/system/manualdeployment/register", request, cancellationToken: cancellationToken);

    public Task<Models.Sys.UserServiceStartResult> EnsureUserServicesRunningAsync(CancellationToken cancellationToken = default)
        => SendAsync<Models.Sys.UserServiceStartResult>(HttpMethod.Post, "api/system/userservice/ensureRunning", cancellationToken: cancellationToken);

    private static string Escape(string value) => Uri.EscapeDataString(value ?? string.Empty);

    private HttpRequestMessage CreateRequest(HttpMethod method, string path, object? body = null)
    {
        var request = new HttpRequestMessage(method, new Uri(path, UriKind.Relative));
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _tokenProvider.CreateToken());
        if (body != null)
        {
            request.Content = JsonContent.Create(body, body.GetType(), options: IpcSerializerOptions);
        }

        return request;
    }

    /// <summary>
    /// Sends the request and reads the JSON reply. A custom timeout is applied by the client's
    /// <see cref="TimeoutHandler"/>, which ends the wait with a <see cref="TimeoutException"/>;
    /// without one the call waits as long as the service takes.
    /// </summary>
    private async Task<T> SendAsync<T>(HttpMethod method, string path, object? body = null, TimeSpan? customTimeout = null,
                                       CancellationToken cancellationToken = default)
    {
        using var request = CreateRequest(method, path, body);
        TimeoutHandler.SetTimeout(request, customTimeout);

        using var response = await _client.SendAsync(request, cancellationToken);
        response.EnsureSuccessStatusCode();
        return (await response.Content.ReadFromJsonAsync<T>(IpcSerializerOptions, cancellationToken))!;
    }
}
