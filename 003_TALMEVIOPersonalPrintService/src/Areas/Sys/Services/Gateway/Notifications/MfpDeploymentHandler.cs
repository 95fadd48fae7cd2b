/*
 * Handles Gateway notifications of the "mfpDeployment" type. It logs the request's network and
 * printer names, then hands the whole request to the MFP deployment service client. The gateway
 * client and logger go to the base class, which exposes the logger as Logger.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.Gateway.API.Models.MFP;
using Microsoft.Extensions.DependencyInjection;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;

public class MfpDeploymentHandler : AbstractGatewayNotificationHandler<MfpDeploymentRequest>
{
    private readonly IMfpDeploymentServiceClient _deploymentServiceClient;

    public MfpDeploymentHandler(
        ISystemGatewayClient gatewayClient,
        IMfpDeploymentServiceClient deploymentServiceClient,
        ILogger<MfpDeploymentHandler> logger)
        : base(gatewayClient, logger)
    {
        _deploymentServiceClient = deploymentServiceClient;
    }

    /// <summary>
    /// Must match the "mfpDeployment" name that GatewayBrokerService starts and stops listening
    /// for.
    /// </summary>
    public override string Type => "mfpDeployment";

    protected override async Task ProcessNotificationAsync(string id, MfpDeploymentRequest request)
    {
        // Logging happens before DeployAsync, so the request is recorded even if the deployment
        // call fails.
        Logger.WithProperty("network", request.Network)
            .WithProperty("printerNames", request.Printers.Select(p => p.PrinterName))
            .LogInformation("Received MFP deployment request");

        await _deploymentServiceClient.DeployAsync(request);
    }
}
