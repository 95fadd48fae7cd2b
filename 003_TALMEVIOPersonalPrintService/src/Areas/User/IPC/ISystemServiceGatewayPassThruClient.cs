/*
 * Contract for calls passed through the system service to the gateway: registering with a
 * caller-supplied access token, and submitting a managed job's content as a stream for DSR.
 */
using TALMEVIO.Extensions;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.DSR;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using System.IO;
using System.Net.Http.Headers;
using System.Net.Http.Json;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public interface ISystemServiceGatewayPassThruClient
{
    Task<SystemServiceRegistrationResult> RegisterWithGatewayAsync(string accessToken);
    Task<SubmitDirectSecureReleaseResult> SubmitDirectSecureReleaseAsync(ManagedJob job, Stream stream);
}
