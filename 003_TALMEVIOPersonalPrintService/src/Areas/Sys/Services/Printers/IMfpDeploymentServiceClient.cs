/*
 * Declares two asynchronous calls that send MFP deployment and status-update requests built from
 * the gateway MFP models; neither returns a value, so callers only learn when the call completes
 * or faults.
 */
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Models;
using Microsoft.Extensions.Options;
using TALMEVIO.Gateway.API.Models.MFP;
using TALMEVIO.Migration.WebApi.Client;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

public interface IMfpDeploymentServiceClient {
    Task DeployAsync(MfpDeploymentRequest request);

    Task UpdateStatusAsync(MfpUpdateStatusRequest request);
}
