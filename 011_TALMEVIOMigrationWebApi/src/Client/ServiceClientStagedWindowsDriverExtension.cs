/*
 * Reports a staged Windows driver to the deploy endpoint with a POST and returns the driver object
 * from the response's Content.Result.
 */
using TALMEVIO.Migration.WebApi.Models.Deployment;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json;
using Newtonsoft.Json;
using TALMEVIO.Extensions;
using TALMEVIO.Migration.WebApi.Extensions;

namespace TALMEVIO.Migration.WebApi.Client
{
    public static class ServiceClientStagedWindowsDriverExtension
    {
        public static async Task<StagedWindowsDriver> ReportStagedWindowsDriverAsync(this ServiceClient client, StagedWindowsDriver driver, CancellationToken cancellationToken = default)
        {
            // The task starts here and is awaited on return; with nothing in between, this matches
            // an immediate await.
            var response = client.PostAsync<StagedWindowsDriver>(route => route.WithPath("api/v1/deploy/stagedDriver"), driver, cancellationToken);

            return (await response).Content.Result;
        }
    }
}
