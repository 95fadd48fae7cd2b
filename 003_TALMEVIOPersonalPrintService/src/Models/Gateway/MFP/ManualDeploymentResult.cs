using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Gateway.API.Models.Client;

namespace TALMEVIO.PersonalPrint.Service.Models.Gateway.MFP
{
    /// <summary>
    /// The registration of a manually deployed MFP, or the Gateway's error.
    /// </summary>
    public class ManualDeploymentResult
    {
        public MfpRegistrationResponse? Registration { get; set; }

        public GatewayErrorResponse? Error { get; set; }
    }
}
