/*
 * Fetches the agent scan configuration with a GET request and returns the deserialized payload
 * from the response's Content.Result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Extensions;
using TALMEVIO.Migration.WebApi.Extensions;
using TALMEVIO.Migration.WebApi.Models.Configuration;

namespace TALMEVIO.Migration.WebApi.Client
{
    public static class ServiceClientAgentScanExtension
    {
        /// <summary>
        /// Callers may omit the token; the default is CancellationToken.None, which never cancels.
        /// </summary>
        public static async Task<AgentScanConfiguration> GetAgentScanConfigAsync(this ServiceClient client, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await client.GetAsync<AgentScanConfiguration>(route =>
                route.WithPath("api/v1/config/agentScan"), cancellationToken);
            
            return result.Content.Result;
        }
    }
}
