/*
 * Wraps the network printer inventory path: one POST reports a printer, and GETs fetch either the
 * whole list or a single printer selected by host, IP or address. Every method builds its route
 * from the same base path and returns the response's Content.Result unchecked. The lookups add
 * their selector as an extra path segment of the form key=value, not as a query string.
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
    public static class ServiceClientNetworkPrinterExtension
    {
        public static async Task<TALMEVIO.Migration.WebApi.Models.Inventory.NetworkPrinter> ReportNetworkPrinterAsync(this ServiceClient client, TALMEVIO.Migration.WebApi.Models.Inventory.NetworkPrinter printer, System.Threading.CancellationToken cancellationToken = default)
        {
            var response = await client.PostAsync<NetworkPrinter>(route => route.WithPath("api/v1/inventory/networkPrinter"), printer, cancellationToken);

            return response.Content.Result;
        }

        public static async Task<IEnumerable<NetworkPrinter>> GetNetworkPrintersAsync(this ServiceClient client, CancellationToken cancellationToken = default)
        {
            // No parameters are added, so this GET asks for the collection at the same path used
            // for reporting.
            var result = await client.GetAsync<IEnumerable<NetworkPrinter>>(route =>
                route.WithPath("api/v1/inventory/networkPrinter"), cancellationToken);

            return result.Content.Result;
        }

        public static async Task<NetworkPrinter> GetNetworkPrinterByHostAsync(this ServiceClient client, string host, CancellationToken cancellationToken = default)
        {
            // WithPaths joins segments with '/', so host "ps01" yields
            // ".../networkPrinter/host=ps01"; the value is inserted as is, without URL encoding.
            var result = await client.GetAsync<NetworkPrinter>(route =>
                route.WithPaths("api/v1/inventory/networkPrinter", $"host={host}"), cancellationToken);
            
            return result.Content.Result;
        }

        public static async Task<NetworkPrinter> GetNetworkPrinterByIpAsync(this ServiceClient client, string ip, CancellationToken cancellationToken = default)
        {
            // Same pattern as the host lookup, producing a final segment "ip=" followed by the raw
            // ip text.
            var result = await client.GetAsync<NetworkPrinter>(
                route => route.WithPaths("api/v1/inventory/networkPrinter", $"ip={ip}"),
                cancellationToken);

            return result.Content.Result;
        }

        public static async Task<NetworkPrinter> GetNetworkPrinterByAddressAsync(
            this ServiceClient client,
            string address,
            CancellationToken cancellationToken = default)
        {
            // Same pattern again with "address=" as the segment prefix.
            var result = await client.GetAsync<NetworkPrinter>(
                route => route.WithPaths("api/v1/inventory/networkPrinter", $"address={address}"),
                cancellationToken);

            return result.Content.Result;
        }
    }
}
