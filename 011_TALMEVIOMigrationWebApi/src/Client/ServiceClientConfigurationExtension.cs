/*
 * Reads the Active Directory configuration from the service with a GET request and returns the
 * payload taken from the response's Content.Result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Extensions;
using TALMEVIO.Migration.WebApi.Extensions;
using TALMEVIO.Migration.WebApi.Models.Configuration;

namespace TALMEVIO.Migration.WebApi.Client
{
    public static class ServiceClientConfigurationExtension
    {
        public static async Task<ActiveDirectoryConfiguration> GetActiveDirectoryConfigAsync(this ServiceClient client, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The path is appended to whatever path the route builder already holds, not
            // substituted for it.
            var result = await client.GetAsync<ActiveDirectoryConfiguration>(route =>
                route.WithPath("api/v1/config/activeDirectory"), cancellationToken);
            return result.Content.Result;
        }
    }
}
