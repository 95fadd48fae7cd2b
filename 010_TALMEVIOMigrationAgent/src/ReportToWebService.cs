/*
 * Sends each destination operation to the migration web service through a ServiceClient. The first
 * constructor builds a client that signs requests with HMAC headers, using a key read through
 * keyAccessor and a token naming the running agent. GetClientAction and GetUpdatedConfig catch
 * every exception, log it and report Fail with a null payload, and a null response is also
 * reported as Fail. The three upload methods catch only ServiceClientException and return Fail for
 * it, so any other exception reaches the caller.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Extensions;
using TALMEVIO.Logging;
using TALMEVIO.Migration.Agent.Models;
using TALMEVIO.Migration.WebApi.Client;
using TALMEVIO.Migration.WebApi.Client.Authentication;
using TALMEVIO.Migration.WebApi.Client.Exception;
using TALMEVIO.Migration.WebApi.Models.Configuration;
using TALMEVIO.Migration.WebApi.Models.Deployment;
using TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;
using Newtonsoft.Json;

namespace TALMEVIO.Migration.Agent
{
    public class ReportToWebService : IResultsDestination
    {
        private readonly ServiceClient _client;

        public ReportToWebService(string webAddress, Func<Task<string>> keyAccessor)
        {
            // Sets this logger's minimum level to Info before it is handed to the client.
            var logger = Log.GetLogger<ReportToWebService>();
            logger.MinLevel = Level.Info;
            // Null arguments throw ArgumentNullException before the Uri is parsed or the client is
            // built.
            _client = new Client(
                new Uri(webAddress ?? throw new ArgumentNullException(nameof(webAddress))), 
                keyAccessor ?? throw new ArgumentNullException(nameof(keyAccessor)),
                logger);
        }

        /// <summary>
        /// Lets the caller supply any ServiceClient, bypassing the HMAC setup above.
        /// </summary>
        public ReportToWebService(ServiceClient client)
        {
            _client = client ?? throw new ArgumentNullException(nameof(client));
        }

        public async Task<ActionResult> GetClientAction(WorkstationActionSearch search, CancellationToken cancellationToken)
        {
            WorkstationAction actionResult = null;
            try
            {
                actionResult = await _client.GetWorkstationActionAsync(search, cancellationToken);
            }
            catch (Exception e)
            {
                Log.Error($"Failed to retrieve client action: {e}");
            }
            // Fail is decided only by the null check, so an exception and an empty reply look the
            // same to the caller.
            ActionResult result = new ActionResult
            {
                UploadResult = actionResult == null ? UploadResult.Fail : UploadResult.Success,
                ClientAction = actionResult
            };
            return result;
        }

        public async Task<AgentConfigResult> GetUpdatedConfig(CancellationToken cancellationToken)
        {
            AgentScanConfiguration config = null;
            try
            {
                config = await _client.GetAgentScanConfigAsync(cancellationToken);
            }
            catch (Exception e)
            {
                Log.Error($"Failed to retrieve updated config: {e}");
            }
            // Same pattern as GetClientAction: a null config, whether thrown or returned, becomes
            // Fail.
            return new AgentConfigResult
            {
                UpdateResult = config == null ? UpdateConfigResult.Fail : UpdateConfigResult.Success,
                AgentScanConfig = config
            };
        }

        public async Task<UploadResult> UploadScanResults(PrintersSnapshot printersSnapshot, CancellationToken cancellationToken)
        {
            try
            {
                await _client.SubmitWorkstationSnapshotAsync(printersSnapshot, cancellationToken);
                return UploadResult.Success;
            }
            catch (ServiceClientException)
            {
                // Only service client failures map to Fail; other exceptions, such as from
                // cancellation, propagate.
                return UploadResult.Fail;
            }
        }

        public async Task<ActionResult> UpgradeScan(PrintersSnapshot printersSnapshot, CancellationToken cancellationToken)
        {
            try
            {
                var result = await _client.WorkstationDeploymentPlanAsync(printersSnapshot, cancellationToken);
                return new ActionResult
                {
                    UploadResult = UploadResult.Success,
                    ClientAction = result
                };
            }
            catch (ServiceClientException)
            {
                // On failure ClientAction is left unset, so callers must check UploadResult first.
                return new ActionResult
                {
                    UploadResult = UploadResult.Fail
                };
            }
        }

        public async Task<UploadResult> UploadUpgradeResults(DeploymentReport deploymentReport, CancellationToken cancellationToken)
        {
            try
            {
                await _client.SubmitDeploymentReportAsync(deploymentReport, cancellationToken);
                return UploadResult.Success;
            }
            catch (ServiceClientException)
            {
                // Same mapping as UploadScanResults: ServiceClientException becomes Fail and other
                // exceptions propagate.
                return UploadResult.Fail;
            }
        }

        public override string ToString()
        {
            // Identifies the destination by the service URI.
            return _client.ServiceUri.ToString();
        }

        /// <summary>
        /// Hooks HMAC signing into the base client. The provider receives the key accessor, a
        /// factory that builds a fresh AgentToken on each call, and the two header names for the
        /// token and the signature.
        /// </summary>
        class Client : ServiceClient
        {
            internal Client(Uri serviceUri, Func<Task<string>> keyAccessor, ILogger log) : base(serviceUri, 
                new HMACAuthenticationHeaderProvider(keyAccessor, () => new AgentToken(), "X-TALMEVIO-MIGRATION-AGENT-TOKEN", "X-TALMEVIO-MIGRATION-AGENT-SIGNATURE", log))
            {
            }
            
            private class AgentToken
            {
                internal AgentToken()
                {
                    // Captures the entry assembly's name and informational version, and the UTC
                    // time when the token is built.
                    Assembly assembly = Assembly.GetEntryAssembly();
                    Name = assembly.GetName().Name;
                    Version = assembly.GetInformationalVersion();
                    Timestamp = DateTimeOffset.UtcNow;
                }
                public string Name { get; }
                public string Version { get; }
                /// <summary>
                /// With Newtonsoft's ordering, properties without an explicit order sort before
                /// Order 0, so Timestamp is written after Name and Version.
                /// </summary>
                [JsonProperty(Order = 0)]
                public DateTimeOffset Timestamp { get; }
            }
        }
    }
}
