/*
 * Reads and updates potential network printers through one inventory path: a GET returns the whole
 * collection and a POST sends a single printer, returning the service's copy of it from
 * Content.Result.
 */
using TALMEVIO.Migration.WebApi.Models.Inventory;
using System.Net.Http.Json;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json;
using Newtonsoft.Json;
using TALMEVIO.Extensions;
using TALMEVIO.Migration.WebApi.Extensions;

namespace TALMEVIO.Migration.WebApi.Client
{
    public static class ServiceClientPotentialNetworkPrinterExtension
    {
        public static async Task<IEnumerable<PotentialNetworkPrinter>> GetPotentialNetworkPrintersAsync(
            this ServiceClient client,
            CancellationToken cancellationToken = default)
        {
            var result = await client.GetAsync<IEnumerable<PotentialNetworkPrinter>>(route =>
                route.WithPath("api/v1/inventory/potentialNetworkPrinter"), cancellationToken);

            return result.Content.Result;
        }

        public static async Task<PotentialNetworkPrinter> UpdatePotentialNetworkPrinterAsync(this ServiceClient client, PotentialNetworkPrinter potentialNetworkPrinter, CancellationToken cancellationToken = default)
        {
            // The update is a POST to the same path the listing reads from; no id segment is added
            // to the route, so the record is identified only by the body.
            var response = await client.PostAsync<PotentialNetworkPrinter>(route => route.WithPath("api/v1/inventory/potentialNetworkPrinter"), potentialNetworkPrinter, cancellationToken);

            return response.Content.Result;
        }
    }
}
