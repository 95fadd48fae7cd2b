using TALMEVIO.Migration.WebApi.Client;
using TALMEVIO.Migration.WebApi.Client.Authentication;
using TALMEVIO.Migration.WebApi.Client.Exception;
using TALMEVIO.Migration.WebApi.Models;
using TALMEVIO.Migration.WebApi.Models.Agent;
using TALMEVIO.Migration.WebApi.Models.Analysis;
using TALMEVIO.Migration.WebApi.Models.Configuration;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;

namespace TALMEVIO.Migration.WebApi.Tests;

public class ServiceClientTests : IDisposable
{
    private readonly FakeMigrationService _service = new();
    private readonly ServiceClient _client;

    private sealed class TestClient : ServiceClient
    {
        public TestClient(Uri uri, IHttpAuthenticationHeaderProvider auth) : base(uri, auth) { }
    }

    public ServiceClientTests()
    {
        var auth = new HMACAuthenticationHeaderProvider(() => Task.FromResult(_service.Key), () => new { Name = "tests", Timestamp = DateTimeOffset.UtcNow },
            FakeMigrationService.TokenHeader, FakeMigrationService.SignatureHeader);
        _client = new TestClient(_service.Uri, auth);
    }

    public void Dispose() => _service.Dispose();

    private void Answer<T>(string route, Func<string, T> result) =>
        _service.Routes[route] = body => new CommonApiResponse<T> { Version = "1", Result = result(body) };

    private static WorkstationUser User() => new()
    {
        Workstation = new Workstation { Name = "ws01", Domain = "corp" },
        User = new User { Name = "alice", Domain = "corp" }
    };

    [Fact]
    public async Task AgentCallsAreSignedAndAnswered()
    {
        Answer("GET /api/v1/config/agentScan", _ => new AgentScanConfiguration { SecondsBetweenScansSuccess = 7200, RunBetweenScans = false });
        Answer("POST /api/v1/inventory/configuration/workstationAction/search",
            body => new WorkstationAction { Action = PossibleClientActions.DoScan, ScanReason = _service.Json<WorkstationActionSearch>(body).WorkstationUser.Workstation.Name });
        Answer("GET /api/v1/inventory/configuration/workstationAction/corp/ws01/corp/alice",
            _ => new WorkstationAction { Action = PossibleClientActions.AskAgainLater, AskAgainLaterSeconds = 30 });
        Answer("POST /api/v1/inventory/workstationSnapshot", body => _service.Json<WorkstationSnapshot>(body));
        Answer("POST /api/v1/deploy/workstationDeploymentPlan",
            body => new WorkstationAction { Action = PossibleClientActions.DoUpgrade, UpgradeReason = $"{_service.Json<WorkstationSnapshot>(body).Printers.Count} printers" });
        Answer("POST /api/v1/deploy/workstationDeploymentReport", body => _service.Json<DeploymentReport>(body));

        var config = await _client.GetAgentScanConfigAsync();
        Assert.Equal((7200, false), (config.SecondsBetweenScansSuccess, config.RunBetweenScans));
        Assert.Equal("ws01", (await _client.GetWorkstationActionAsync(new WorkstationActionSearch { WorkstationUser = User() })).ScanReason);
        var later = await _client.GetWorkstationActionAsync("corp", "ws01", "corp", "alice");
        Assert.Equal((PossibleClientActions.AskAgainLater, 30), (later.Action, later.AskAgainLaterSeconds));

        var snapshot = new WorkstationSnapshot
        {
            ClientResult = ClientResult.SuccessDoScan,
            WorkstationUser = User(),
            Printers = new List<WindowsPrinter> { new() { PrinterName = "HP", Classification = PrinterClassification.NetworkDirect } }
        };
        var stored = await _client.SubmitWorkstationSnapshotAsync(snapshot);
        Assert.Equal((ClientResult.SuccessDoScan, "HP", PrinterClassification.NetworkDirect), (stored.ClientResult, stored.Printers.Single().PrinterName, stored.Printers.Single().Classification));
        Assert.Equal("1 printers", (await _client.WorkstationDeploymentPlanAsync(snapshot)).UpgradeReason);
        var report = await _client.SubmitDeploymentReportAsync(new DeploymentReport { ClientResultText = "SuccessDoUpgrade", DeployedPrinters = new List<DeployedPrinter>() });
        Assert.Equal("SuccessDoUpgrade", report.ClientResultText);

        Assert.Equal(6, _service.Requests.Count);
        Assert.All(_service.Requests, r => Assert.True(r.Signed));
        // Classification travels by member name, the form the service stores.
        Assert.Contains("\"classification\":\"NetworkDirect\"", _service.Requests[3].Body);
    }

    [Fact]
    public async Task InventoryAndDeploymentCallsUseTheirRoutes()
    {
        Answer("POST /api/v1/inventory/networkPrinter", body => _service.Json<NetworkPrinter>(body));
        Answer("GET /api/v1/inventory/networkPrinter/host=printer1", _ => new NetworkPrinter { DnsName = "printer1" });
        Answer("GET /api/v1/analysis/link/networkPrinter-windowsPrinter", _ => new List<NetworkPrinterToWindowsPrinterLink> { new() { Id = 3 } });
        Answer("GET /api/v1/inventory/potentialNetworkPrinter", _ => new List<PotentialNetworkPrinter> { new() { IpAddressOrHostname = "127.0.0.1" } });
        Answer("POST /api/v1/inventory/windowsDriver", body => _service.Json<List<WindowsDriver>>(body));
        Answer("POST /api/v1/inventory/windowsDriver/upload", _ => new List<WindowsDriver> { new() { Id = 5 } });
        Answer("POST /api/v1/inventory/configuration/printServer", body => _service.Json<WindowsPrintServer>(body));
        Answer("POST /api/v1/deploy/stagedDriver", body => _service.Json<StagedWindowsDriver>(body));

        Assert.Equal("127.0.0.1", (await _client.ReportNetworkPrinterAsync(new NetworkPrinter { IpAddress = "127.0.0.1" })).IpAddress);
        Assert.Equal("printer1", (await _client.GetNetworkPrinterByHostAsync("printer1")).DnsName);
        Assert.Equal(3, (await _client.GetUnlinkedNetworkPrinterLinksAsync()).Single().Id);
        Assert.Equal("127.0.0.1", (await _client.GetPotentialNetworkPrintersAsync()).Single().IpAddressOrHostname);
        var drivers = new List<WindowsDriver> { new() { Id = 5, DriverName = "PCL6" } };
        Assert.Equal("PCL6", (await _client.ReportDriversAsync(drivers)).Single().DriverName);
        Assert.Equal(5, (await _client.UploadDriverCab(drivers, new MemoryStream(new byte[] { 1, 2, 3 }))).Single().Id);
        Assert.Equal("ps1", (await _client.ReportPrintServerAsync(new WindowsPrintServer { MachineName = "ps1" }, default)).MachineName);
        Assert.Equal("PCL6", (await _client.ReportStagedWindowsDriverAsync(new StagedWindowsDriver { DriverName = "PCL6" })).DriverName);

        Assert.Equal("/api/v1/analysis/link/networkPrinter-windowsPrinter?linked=false", _service.Requests[2].Path);
        Assert.Contains("name=file", _service.Requests[5].Body);
        Assert.All(_service.Requests, r => Assert.True(r.Signed));
    }

    [Fact]
    public async Task ErrorInTheEnvelopeBecomesErrorMessageException()
    {
        _service.Routes["GET /api/v1/config/agentScan"] = _ => new CommonApiResponse<AgentScanConfiguration> { Version = "1", ErrorCode = "E42", ErrorMessage = "no scan config" };

        var e = await Assert.ThrowsAsync<ServiceClientResponseErrorMessageException>(() => _client.GetAgentScanConfigAsync());
        Assert.Equal(("E42", "no scan config", "1"), (e.ErrorCode, e.ErrorMessage, e.Version));
    }

    [Theory]
    [InlineData("signature")]
    [InlineData("timestamp")]
    [InlineData("requestId")]
    public async Task ResponseThatFailsValidationThrows(string tamper)
    {
        Answer("GET /api/v1/config/agentScan", _ => new AgentScanConfiguration());
        _service.TamperResponse = tamper;

        await Assert.ThrowsAsync<ServiceClientResponseValidationException>(() => _client.GetAgentScanConfigAsync());
    }
}
