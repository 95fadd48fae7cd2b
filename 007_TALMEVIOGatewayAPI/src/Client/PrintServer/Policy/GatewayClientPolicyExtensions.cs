/*
 * Reads the print server's policy data and printer commands in two ways over the same two routes.
 * One way parses the response into an object through GetObjectAsync. The other downloads the raw
 * response into a stream the caller supplies, through DownloadAsync. The download methods can pass
 * the response and content headers to an optional callback, and no state is kept between calls.
 */
using TALMEVIO.Gateway.API.Models.PrintServer.Policy;
using TALMEVIO.Http;
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Gateway.API.Client.PrintServer.Policy
{
    public static class GatewayClientPolicyExtensions
    {
        public static Task<PolicyData> GetPolicyDataAsync(this IGatewayClient client, CancellationToken cancellationToken = default)
        {
            return client.GetObjectAsync<PolicyData>("/api/printServer/printPolicy/data", null, cancellationToken);
        }

        public static Task DownloadPolicyDataAsync(
            this IGatewayClient client,
            Stream stream,
            CancellationToken cancellationToken = default,
            Func<HttpResponseHeaders, HttpContentHeaders, Task> onHeadersReceived = null)
        {
            // A null stream fails here with ArgumentNullException before any request is made. The
            // caller keeps ownership of the stream, which this method never disposes.
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            return client.DownloadAsync("/api/printServer/printPolicy/data", stream, null, cancellationToken, onHeadersReceived);
        }

        public static Task<PolicyPrinterCommands> GetPolicyPrinterCommandsAsync(this IGatewayClient client, CancellationToken cancellationToken = default)
        {
            return client.GetObjectAsync<PolicyPrinterCommands>("/api/printServer/printPolicy/commands", null, cancellationToken);
        }

        /// <summary>
        /// This is the stream counterpart of GetPolicyPrinterCommandsAsync and uses the same route
        /// and the same optional header callback.
        /// </summary>
        public static Task DownloadPolicyPrinterCommandsAsync(
            this IGatewayClient client,
            Stream stream,
            CancellationToken cancellationToken = default,
            Func<HttpResponseHeaders, HttpContentHeaders, Task> onHeadersReceived = null)
        {
            // This is the same guard as in DownloadPolicyDataAsync.
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            return client.DownloadAsync("/api/printServer/printPolicy/commands", stream, null, cancellationToken, onHeadersReceived);
        }
    }
}
