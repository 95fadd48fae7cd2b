/*
 * Wraps two calls on the Gateway's manual MFP code endpoint: listing pending manual deployment
 * requests (GET) and registering an MFP (POST). Each call fills a result object with either the
 * data or a GatewayErrorResponse, so failures inside the request reach the caller as data rather
 * than exceptions. Gateway-formatted errors are passed through as received. Any other exception
 * becomes a synthetic error with "unknown" codes.
 */
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Gateway.API.Models.Client;
using TALMEVIO.Gateway.API.Models.MFP;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Extensions;
using Microsoft.Extensions.Logging;
using TALMEVIO.PersonalPrint.Service.Models.Gateway.MFP;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.MFP
{
    public class ManualDeploymentService : IManualDeploymentService
    {
        private readonly ISystemGatewayClient _gatewayClient;
        private readonly ILogger<ManualDeploymentService> _logger;

        public ManualDeploymentService(
            ISystemGatewayClient gatewayClient,
            ILogger<ManualDeploymentService> logger)
        {
            _gatewayClient = gatewayClient;
            _logger = logger;
        }

        public async Task<PendingManualDeploymentsResult> GetPendingManualDeploymentsAsync(
            CancellationToken cancellationToken = default)
        {
            _logger.LogDebug("Retrieving pending manual MFP deployments");
            // Created before the try so it can be returned on failure too. On an error
            // PendingRequests is left unset and only Error is filled.
            var result = new PendingManualDeploymentsResult();

            try
            {
                var pendingRequests = await _gatewayClient.GetObjectsAsync<MfpCodeRequest>(
                    "/api/admin/client/mfp/code/manual",
                    cancellationToken: cancellationToken);

                // The sequence is materialized inside the try, so a failure while enumerating is
                // caught by the handlers below.
                result.PendingRequests = pendingRequests.ToList();
            }
            catch (HttpRequestException ex) when (ex.TryGetGatewayErrorResponse(out var errorResponse))
            {
                // "notYetRegistered" is expected before Gateway registration, so it is not logged
                // as an error. It is still returned in Error so the caller can tell it apart from
                // success.
                if (errorResponse.ErrorCode != "notYetRegistered")
                {
                    _logger.LogError(ex, "Failed to retrieve pending manual MFP deployments due to Gateway error");
                }
                result.Error = errorResponse;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to retrieve pending manual MFP deployments");
                // The catch-all also takes OperationCanceledException, so a cancelled call returns
                // this "unknown" error instead of throwing.
                result.Error = new GatewayErrorResponse
                {
                    Error = "unknown",
                    ErrorCode = "unknown",
                    ErrorDescription = ex.Message
                };
            }

            return result;
        }

        public async Task<ManualDeploymentResult> RegisterAsync(
            MfpManualRegistrationRequest request,
            CancellationToken cancellationToken = default)
        {
            _logger.LogDebug("Registering MFP for manual deployment");
            var result = new ManualDeploymentResult();

            try
            {
                // Posts to the same path as the pending-list GET. On failure Registration stays
                // null and Error is set.
                result.Registration = await _gatewayClient.PostObjectAsync<
                    MfpManualRegistrationRequest,
                    MfpRegistrationResponse>(
                    "/api/admin/client/mfp/code/manual",
                    request,
                    cancellationToken: cancellationToken);
            }
            catch (HttpRequestException ex) when (ex.TryGetGatewayErrorResponse(out var errorResponse))
            {
                // Unlike the pending-list method, every Gateway error code is logged here,
                // "notYetRegistered" included.
                _logger.LogError(ex, "Failed to register MFP for manual deployment due to Gateway error");
                result.Error = errorResponse;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to register MFP for manual deployment due to unknown error");
                result.Error = new GatewayErrorResponse
                {
                    Error = "unknown",
                    ErrorCode = "unknown",
                    ErrorDescription = ex.Message
                };
            }

            return result;
        }

    }
}
