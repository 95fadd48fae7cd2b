/*
 * Adds a call that submits a workstation snapshot to the inventory snapshot route.
 */
using TALMEVIO.Extensions;
using TALMEVIO.Migration.WebApi.Extensions;
using TALMEVIO.Migration.WebApi.Models.Inventory;
using TALMEVIO.Migration.WebApi.Client;

namespace TALMEVIO.Migration.WebApi.Client
{
    public static class ServiceClientWorkstationSnapshotExtension
    {
        /// <summary>
        /// The single-type PostAsync reads the reply as a WorkstationSnapshot, which is returned
        /// from the envelope's Result.
        /// </summary>
        public static async Task<WorkstationSnapshot> SubmitWorkstationSnapshotAsync(this ServiceClient client, WorkstationSnapshot snapshot, CancellationToken cancellationToken = default)
        {
            return (await client.PostAsync(route =>
                route.WithPath("api/v1/inventory/workstationSnapshot"), snapshot, cancellationToken)).Content.Result;
        }
    }
}
