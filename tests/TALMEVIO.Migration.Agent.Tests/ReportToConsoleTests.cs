using TALMEVIO.Logging;
using TALMEVIO.Migration.Agent;
using TALMEVIO.Migration.Agent.Models;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;

namespace TALMEVIO.Migration.Agent.Tests;

public class ReportToConsoleTests
{
    [Fact]
    public async Task SnapshotIsWrittenToTheConsole()
    {
        var config = AgentClient.GetDefaultConfig();
        var destination = new ReportToConsole(config, PossibleClientActions.DoScan);
        var user = new WorkstationUser
        {
            Workstation = new Workstation { Name = "ws01", Domain = "corp" },
            User = new User { Name = "alice", Domain = "corp", UserPrincipal = "alice@corp" }
        };
        var snapshot = new PrintersSnapshot(user, ClientMode.Workstation);
        snapshot.AddPrinter(new WindowsPrinter { ServerName = "ws01", PrinterName = "HP", PortName = "IP_127.0.0.1", Classification = PrinterClassification.NetworkDirect });

        var original = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Log.UseSimpleConsoleHandler(Level.INFO, "ReportToConsoleTests");
            Assert.Equal(UploadResult.Success, await destination.UploadScanResults(snapshot, default));
        }
        finally
        {
            Console.SetOut(original);
        }

        var text = output.ToString();
        Assert.Contains("MachineName: ws01", text);
        Assert.Contains("UserPrincipalName: alice@corp", text);
        Assert.Contains("ws01,HP,,IP_127.0.0.1,", text);
        Assert.Contains(",NetworkDirect", text);
        Assert.Equal(PossibleClientActions.DoScan, (await destination.GetClientAction(new WorkstationActionSearch(), default)).ClientAction.Action);
        Assert.Equal(config.SecondsBetweenScansSuccess, (await destination.GetUpdatedConfig(default)).AgentScanConfig!.SecondsBetweenScansSuccess);
    }
}
