/*
 * Works with links between network printers and Windows printers through one analysis link path. A
 * GET lists links with the linked query flag set to false, a POST reports a single link, and a
 * POST to the resolveUnlinked sub-path returns the list the service sends back. Each method
 * returns the response's Content.Result.
 */
using TALMEVIO.Migration.WebApi.Models.Analysis;
using System.Net.Http.Json;
using System.Net.Http;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Json;
using TALMEVIO.Extensions;
using TALMEVIO.Migration.WebApi.Extensions;
using Newtonsoft.Json;

namespace TALMEVIO.Migration.WebApi.Client
{
    public static class ServiceClientNetworkPrinterLinkExtension
    {
        public static async Task<IEnumerable<NetworkPrinterToWindowsPrinterLink>> GetUnlinkedNetworkPrinterLinksAsync(this ServiceClient client, CancellationToken cancellationToken = default)
        {
            // The callback is a statement block so it can set both the path and the query;
            // WithParameter URL-encodes name and value and appends them after any existing query.
            var result = await client.GetAsync<IEnumerable<NetworkPrinterToWindowsPrinterLink>>(route =>
            {
                route.WithPath("api/v1/analysis/link/networkPrinter-windowsPrinter");
                route.WithParameter("linked", "false");
            }, cancellationToken);

            return result.Content.Result;
        }

        public static async Task<NetworkPrinterToWindowsPrinterLink> ReportNetworkPrinterLinkAsync(this ServiceClient client, NetworkPrinterToWindowsPrinterLink link, CancellationToken cancellationToken = default)
        {
            var response = await client.PostAsync<NetworkPrinterToWindowsPrinterLink>(route => route.WithPath("api/v1/analysis/link/networkPrinter-windowsPrinter"), link, cancellationToken);

            return response.Content.Result;
        }

        public static async Task<IEnumerable<NetworkPrinterToWindowsPrinterLink>> ResolveUnlinkedPrinterLinksAsync(this ServiceClient client, CancellationToken cancellationToken = default)
        {
            // The body is always an empty list; the response is read as a List and returned
            // through the IEnumerable signature.
            var response = await client.PostAsync<List<NetworkPrinterToWindowsPrinterLink>>(route =>
                    route.WithPath("api/v1/analysis/link/networkPrinter-windowsPrinter/resolveUnlinked"), new List<NetworkPrinterToWindowsPrinterLink>(),
                cancellationToken);
            
            return response.Content.Result;
        }
    }
}
