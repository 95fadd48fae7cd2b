using TALMEVIO.Migration.Agent;
using TALMEVIO.Migration.WebApi.Models;
using TALMEVIO.Migration.WebApi.Models.Agent;
using TALMEVIO.Migration.WebApi.Models.Configuration;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;
using TALMEVIO.Migration.WebApi.Tests;

namespace TALMEVIO.Migration.Agent.Tests;

public class AgentClientTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("agent-tests").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public void AgentConfigLoadsFromFile()
    {
        var path = Path.Combine(_dir, "agent.json");
        var config = AgentClient.GetDefaultConfig();
        config.ScanTarget = "ws01.corp.example";
        config.SaveToFile(path);

        var loaded = AgentConfigExtensions.LoadFromFile(path)!;

        Assert.Equal(("ws01.corp.example", 86400, true), (loaded.ScanTarget, loaded.GetSecondsBetween(AgentConfigTimes.SecondsBetweenScansSuccess), loaded.Workstation));
        Assert.Equal(AgentClient.GetDefaultKnownDevices(), loaded.KnownDevices);
        Assert.Null(AgentConfigExtensions.LoadFromFile(Path.Combine(_dir, "missing.json")));
        File.WriteAllText(path, "{ not json");
        Assert.Null(AgentConfigExtensions.LoadFromFile(path));
    }

    [Theory]
    [InlineData(true, ClientResult.SuccessDoNothing, 2)]
    [InlineData(false, ClientResult.ExitingBecauseMigrationNotActive, 0)]
    public async Task StartUpdatesConfigThenAsksForAnAction(bool isMigrationActive, ClientResult expected, int actionRequests)
    {
        using var service = new FakeMigrationService();
        service.Routes["GET /api/v1/config/agentScan"] = _ => new CommonApiResponse<AgentScanConfiguration>
        {
            Result = new AgentScanConfiguration { RunBetweenScans = false, SecondsBetweenScansSuccess = 7200 }
        };
        // The first answer asks the agent to come back in a second, the second tells it to do nothing.
        var actions = new Queue<WorkstationAction>(new[]
        {
            new WorkstationAction { Action = PossibleClientActions.AskAgainLater, AskAgainLaterSeconds = 1 },
            new WorkstationAction { Action = PossibleClientActions.DoNothing }
        });
        service.Routes["POST /api/v1/inventory/configuration/workstationAction/search"] = _ => new CommonApiResponse<WorkstationAction> { Result = actions.Dequeue() };

        var path = Path.Combine(_dir, "agent.json");
        File.WriteAllText(path, $"{{\"IsMigrationActive\":{(isMigrationActive ? "true" : "false")},\"ScanTarget\":\"ws01.corp.example\",\"RunBetweenScans\":true}}");
        var config = AgentConfigExtensions.LoadFromFile(path)!;
        var agent = new AgentClient(config, new ReportToWebService(service.Uri.ToString(), () => Task.FromResult(service.Key)),
            change => throw new InvalidOperationException("no deletion expected"), (url, isDefault) => throw new InvalidOperationException("no install expected"));

        var result = await agent.Start(new CancellationTokenSource(TimeSpan.FromSeconds(30)).Token);

        Assert.Equal(expected, result);
        Assert.Equal(7200, config.SecondsBetweenScansSuccess);
        Assert.Equal(actionRequests, service.Requests.Count(r => r.Path.EndsWith("/workstationAction/search")));
        Assert.All(service.Requests, r => Assert.True(r.Signed));
        if (actionRequests > 0)
        {
            var search = service.Json<WorkstationActionSearch>(service.Requests.Last().Body);
            Assert.Equal(("ws01", "corp.example"), (search.WorkstationUser.Workstation.Name, search.WorkstationUser.Workstation.Domain));
        }
    }
}
