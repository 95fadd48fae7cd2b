/*
 * Sends a workstation deployment report to the deploy endpoint with a POST and returns the report
 * object the service answers with, read from Content.Result.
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
    public static class ServiceClientDeploymentReport
    {
        public static async System.Threading.Tasks.Task<TALMEVIO.Migration.WebApi.Models.Deployment.DeploymentReport> SubmitDeploymentReportAsync(this ServiceClient client, TALMEVIO.Migration.WebApi.Models.Deployment.DeploymentReport deploymentReport, System.Threading.CancellationToken cancellationToken = default)
        {
            // The generic argument names the response type read into Content.Result; the request
            // body is the deploymentReport argument.
            var result = await client.PostAsync<DeploymentReport>(route => route.WithPath("api/v1/deploy/workstationDeploymentReport"), deploymentReport, cancellationToken);

            return result.Content.Result;
        }
    }
}
