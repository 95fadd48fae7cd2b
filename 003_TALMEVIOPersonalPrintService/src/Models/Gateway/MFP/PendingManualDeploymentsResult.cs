using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Gateway.API.Models.Client;

namespace TALMEVIO.PersonalPrint.Service.Models.Gateway.MFP
{
    /// <summary>
    /// The MFPs waiting for a manual deployment, or the Gateway's error.
    /// </summary>
    public class PendingManualDeploymentsResult
    {
        public List<MfpCodeRequest> PendingRequests { get; set; } = new();

        public GatewayErrorResponse? Error { get; set; }
    }
}
