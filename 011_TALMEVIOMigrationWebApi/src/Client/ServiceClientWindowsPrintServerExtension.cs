/*
 * Posts a Windows print server to the inventory configuration endpoint and returns the server
 * object taken from the response's Content.Result.
 */
using TALMEVIO.Migration.WebApi.Models.Inventory;
using System.Net.Http.Json;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;
using TALMEVIO.Extensions;
using TALMEVIO.Migration.WebApi.Extensions;
using Newtonsoft.Json;
using Task = System.Threading.Tasks.Task;

namespace TALMEVIO.Migration.WebApi.Client
{
    public static class ServiceClientWindowsPrintServerExtension
    {
        /// <summary>
        /// As with ReportDomainAsync, the token has no default here, so every caller must pass one.
        /// </summary>
        public static async Task<TALMEVIO.Migration.WebApi.Models.Inventory.WindowsPrintServer> ReportPrintServerAsync(this ServiceClient client, WindowsPrintServer server, CancellationToken cancellationToken)
        {
            var result = await client.PostAsync<WindowsPrintServer>(route => route.WithPath("api/v1/inventory/configuration/printServer"), server, cancellationToken);
            
            return result.Content.Result;
        }
    }
}
