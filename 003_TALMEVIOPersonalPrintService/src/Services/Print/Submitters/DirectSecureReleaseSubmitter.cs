/*
 * Hands a Direct Secure Release job and its data stream to the system service through a gateway
 * pass-through client and turns the outcome into a JobSubmitResult. Errors reported in the reply
 * and thrown exceptions both become failed results; among exceptions, only those carrying a
 * gateway error body or an HTTP 500 status set the result's final argument to true.
 */
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using System.Net;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

public class DirectSecureReleaseSubmitter : IPrintSubmitter
{
    private readonly ISystemServiceGatewayPassThruClient _client;
    private readonly ILogger<DirectSecureReleaseSubmitter> _logger;

    public PrintProtocol Protocol => PrintProtocol.DirectSecureRelease;

    public DirectSecureReleaseSubmitter(ISystemServiceGatewayPassThruClient client, ILogger<DirectSecureReleaseSubmitter> logger)
    {
        _client = client;
        _logger = logger;
    }

    public async Task<JobSubmitResult> SubmitAsync(Stream source, ManagedJob job, CancellationToken cancellationToken = default)
    {
        try
        {
            _logger.LogDebug("DSR Client - Submitting Direct Secure Release job to the system service");

            var result = await _client.SubmitDirectSecureReleaseAsync(job, source);
            // A non-null Error means the service rejected the job; the status text joins the error
            // and its message, and a null IsGatewayError counts as false.
            if (result.Error is not null)
            {
                return new JobSubmitResult(false, $"{result.Error} - {result.ErrorMessage}", string.Empty, result.IsGatewayError ?? false);
            }

            return new JobSubmitResult(true, null, null, false);
        }
        catch (HttpRequestException ex) when (ex.TryGetGatewayErrorResponse(out var response))
        {
            _logger.LogError(ex, "DSR Client - Failed to submit Direct Secure Release job to the system service due to Gateway error");

            return new JobSubmitResult(false, response?.Error, $"Failed to submit Direct Secure Release job to the system service due to Gateway error", true);
        }
        catch (HttpRequestException ex) when (ex.StatusCode == HttpStatusCode.InternalServerError)
        {
            _logger.LogError(ex, "DSR Client - Failed to submit Direct Secure Release job to the system service due to HTTP error");

            return new JobSubmitResult(false, ex.Message, "Failed to submit Direct Secure Release job to the system service due to HTTP error", true);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "DSR Client - Failed to submit Direct Secure Release job to the system service");

            return new JobSubmitResult(false, $"Failed to submit Direct Secure Release job", $"Failed to submit Direct Secure Release job to the system service\n\n{ex.Message}", false);
        }
    }
}
