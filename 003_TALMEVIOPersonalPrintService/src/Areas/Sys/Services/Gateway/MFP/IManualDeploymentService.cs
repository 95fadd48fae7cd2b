using TALMEVIO.Gateway.API.Models.MFP;
using TALMEVIO.PersonalPrint.Service.Models.Gateway.MFP;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.MFP;

/// <summary>
/// Gateway operations for printers deployed manually rather than pushed.
/// </summary>
public interface IManualDeploymentService
{
    /// <summary>
    /// Retrieves pending manual deployments from the gateway service.
    /// </summary>
    /// <param name="cancellationToken">To cancel the operation</param>
    /// <returns>The result of retrieving pending manual deployments</returns>
    Task<PendingManualDeploymentsResult> GetPendingManualDeploymentsAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Manually register a printer to the user's device.
    /// </summary>
    /// <param name="request">The manual registration</param>
    /// <param name="cancellationToken">To cancel the operation</param>
    /// <returns>The result of deploying a printer manually</returns>
    Task<ManualDeploymentResult> RegisterAsync(MfpManualRegistrationRequest request,
                                         CancellationToken cancellationToken = default);
}
