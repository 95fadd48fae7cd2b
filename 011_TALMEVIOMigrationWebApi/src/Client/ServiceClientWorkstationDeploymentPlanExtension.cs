/*
 * Adds a call that posts a workstation snapshot to the deployment-plan route and returns the
 * planned WorkstationAction from the response envelope's Result.
 */
using TALMEVIO.Extensions;
using TALMEVIO.Migration.WebApi.Extensions;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using TALMEVIO.Migration.WebApi.Client;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;

namespace TALMEVIO.Migration.WebApi.Client
{
    public static class ServiceClientWorkstationDeploymentPlanExtension
    {
        /// <summary>
        /// Payload and result types differ, so the two-type PostAsync is used.
        /// </summary>
        public static async Task<WorkstationAction> WorkstationDeploymentPlanAsync(this ServiceClient client, WorkstationSnapshot snapshot, CancellationToken cancellationToken = default)
        {
            return (await client.PostAsync<WorkstationSnapshot, WorkstationAction>(route =>
                route.WithPath("api/v1/deploy/workstationDeploymentPlan"), snapshot, cancellationToken)).Content.Result;
        }
    }
}
