/*
 * Adds workstation-action lookups to ServiceClient and returns the Result from the common response
 * envelope.
 */
using TALMEVIO.Extensions;
using TALMEVIO.Migration.WebApi.Extensions;
using TALMEVIO.Migration.WebApi.Client;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;

namespace TALMEVIO.Migration.WebApi.Client
{
    public static class ServiceClientWorkstationActionExtension
    {
        /// <summary>
        /// Sends a GET with the four machine and user name values added as path segments after the
        /// workstationAction route; this overload takes no cancellation token.
        /// </summary>
        public static async Task<WorkstationAction> GetWorkstationActionAsync(this ServiceClient client, string machineDomainName, string machineName, string userDomainName, string userName)
        {
            return (await client.GetAsync<WorkstationAction>(route =>
                route.WithPaths("api/v1/inventory/configuration/workstationAction", machineDomainName, machineName, userDomainName, userName))).Content.Result;
        }

        /// <summary>
        /// Posts the search object to the route's "search" sub-path and returns the matching
        /// workstation action.
        /// </summary>
        public static async Task<WorkstationAction> GetWorkstationActionAsync(this ServiceClient client, WorkstationActionSearch search, CancellationToken cancellationToken = default)
        {
            return (await client.PostAsync<WorkstationActionSearch, WorkstationAction>(route =>
                route.WithPaths("api/v1/inventory/configuration/workstationAction", "search"), search, cancellationToken)).Content.Result;
        }
    }
}
