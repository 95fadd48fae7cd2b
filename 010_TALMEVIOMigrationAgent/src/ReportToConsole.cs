/*
 * A results destination that stays local: it answers action and config requests from values fixed
 * at construction, writes scan snapshots to the log and prints deployment reports to the console.
 * GetClientAction and GetUpdatedConfig return the same action and scan configuration on each call,
 * whatever their arguments. UploadScanResults and UploadUpgradeResults report Success. UpgradeScan
 * returns default(ActionResult), so it never supplies a deployment plan.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Logging;
using TALMEVIO.Migration.Agent.Models;
using TALMEVIO.Migration.WebApi.Models.Configuration;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;

namespace TALMEVIO.Migration.Agent
{
    public class ReportToConsole : IResultsDestination
    {
        private readonly PossibleClientActions _clientAction;
        private readonly AgentScanConfiguration _scanConfig;

        public ReportToConsole(AgentConfig config, PossibleClientActions clientAction)
        {
            _clientAction = clientAction;
            // The scan intervals are read from config once, here; GetUpdatedConfig hands back this
            // same object on every call.
            _scanConfig = new AgentScanConfiguration
            {
                RunBetweenScans = config.RunBetweenScans,
                SecondsBetweenScansSuccess = config.SecondsBetweenScansSuccess,
                SecondsBetweenScansFail = config.SecondsBetweenScansFail,
                SecondsBetweenConfigUpdatesSuccess = config.SecondsBetweenConfigUpdatesSuccess,
                SecondsBetweenConfigUpdatesFail = config.SecondsBetweenConfigUpdatesFail
            };
        }

        public Task<ActionResult> GetClientAction(WorkstationActionSearch search, CancellationToken cancellationToken)
        {
            // The search and token are ignored. The reply always carries the action chosen at
            // construction and an empty upgrade list, so no printer is ever named for upgrade.
            return Task.FromResult(new ActionResult
            {
                UploadResult = UploadResult.Success,
                ClientAction = new WorkstationAction
                {
                    Action = _clientAction,
                    PrinterUpgradeInformation = new List<PrinterUpgradeInformation>()
                }
            });
        }

        public Task<AgentConfigResult> GetUpdatedConfig(CancellationToken cancellationToken)
        {
            return Task.FromResult(new AgentConfigResult
            {
                AgentScanConfig = _scanConfig,
                UpdateResult = UpdateConfigResult.Success
            });
        }

        public Task<UploadResult> UploadScanResults(PrintersSnapshot printersSnapshot, CancellationToken cancellationToken)
        {
            // Output depends entirely on how PrintersSnapshot formats itself as a string.
            Log.Info($"Scan Results:\n{printersSnapshot}");
            return Task.FromResult(UploadResult.Success);
        }

        public Task<ActionResult> UpgradeScan(PrintersSnapshot printersSnapshot, CancellationToken cancellationToken)
        {
            // No plan is produced.
            return Task.FromResult(default(ActionResult));
        }

        public Task<UploadResult> UploadUpgradeResults(DeploymentReport deploymentReport, CancellationToken cancellationToken)
        {
            // Reads the workstation and user from the report's WorkstationUser and prints their
            // fields, then the report totals.
            Workstation w = deploymentReport.WorkstationUser.Workstation;
            User u = deploymentReport.WorkstationUser.User;
            System.Console.WriteLine("Deployment Report:");
            System.Console.WriteLine("Machine Domain Name: " + w.Domain);
            System.Console.WriteLine("Machine Name: " + w.Name);
            System.Console.WriteLine("User Domain Name: " + u.Domain);
            System.Console.WriteLine("User Name: " + u.Name);
            System.Console.WriteLine("User Principal Name: " + u.UserPrincipal);
            System.Console.WriteLine("Client Version: " + deploymentReport.MigrationAgentVersion);
            System.Console.WriteLine($"Deployment Timestamp: {deploymentReport.DeploymentTimestamp}");
            System.Console.WriteLine("Client Result: " + deploymentReport.ClientResultText);
            System.Console.WriteLine($"Printer Deployment Attempt Count: {deploymentReport.PrinterDeploymentAttemptCount}");
            System.Console.WriteLine($"Printer Deployment Success Count: {deploymentReport.PrinterDeploymentSuccessCount}");
            System.Console.WriteLine($"Printer Deployment Failure Count: {deploymentReport.PrinterDeploymentFailureCount}");
            System.Console.WriteLine("Deployed Printers:");
            foreach (var printer in deploymentReport.DeployedPrinters)
            {
                // The marker is empty for a kept printer, which leaves a double space, for example
                // "Q1  to url - result" versus "Q1 (removed) to url - result".
                string removed = printer.OriginalPrinterRemoved ? "(removed)" : "";
                System.Console.WriteLine($"{printer.OriginalPrinterName} {removed} to {printer.VpsxIppUrl} - {printer.DrvAddPrtResult}");
            }

            return Task.FromResult(UploadResult.Success);
        }

        public override string ToString()
        {
            // Fixed label, since there is no endpoint to show.
            return "ReportToConsole";
        }
    }
}
