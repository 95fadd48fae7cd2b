/*
 * Posts an Active Directory domain to the inventory configuration endpoint and returns the domain
 * object the service sends back, read from the response's Content.Result.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;
using Newtonsoft.Json;
using TALMEVIO.Extensions;
using TALMEVIO.Migration.WebApi.Extensions;

namespace TALMEVIO.Migration.WebApi.Client
{
    public static class ServiceClientActiveDirectoryExtension
    {
        public static async Task<ActiveDirectoryDomain> ReportDomainAsync(this ServiceClient client, ActiveDirectoryDomain domain, CancellationToken cancellationToken)
        {
            // WithPath appends this path to the route's existing path with exactly one slash at
            // the join.
            var result = await client.PostAsync<ActiveDirectoryDomain>(route => route.WithPath("api/v1/inventory/configuration/adDomain"), domain, cancellationToken);

            return result.Content.Result;
        }
    }
}
