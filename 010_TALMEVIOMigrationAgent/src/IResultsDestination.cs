/*
 * Contract for sending scan snapshots and deployment reports and for fetching updated
 * configuration and pending workstation actions; every call is asynchronous and cancellable.
 */
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Migration.Agent.Models;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;

namespace TALMEVIO.Migration.Agent
{
    public interface IResultsDestination
    {
        Task<UploadResult> UploadScanResults(PrintersSnapshot printersSnapshot,  CancellationToken cancellationToken);
        /// <summary>
        /// Returns an ActionResult, so callers get both the upload outcome and any action to carry
        /// out.
        /// </summary>
        Task<ActionResult> UpgradeScan(PrintersSnapshot printersSnapshot,  CancellationToken cancellationToken);
        Task<UploadResult> UploadUpgradeResults(DeploymentReport deploymentReport, CancellationToken cancellationToken);
        Task<AgentConfigResult> GetUpdatedConfig(CancellationToken cancellationToken);
        Task<ActionResult> GetClientAction(WorkstationActionSearch search, CancellationToken cancellationToken);
    }
}
