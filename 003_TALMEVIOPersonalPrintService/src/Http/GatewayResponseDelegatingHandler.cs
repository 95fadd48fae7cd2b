using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models;

namespace TALMEVIO.PersonalPrint.Service.Http
{
    /// <summary>
    /// Turns an unsuccessful Gateway response into an <see cref="HttpRequestException"/> carrying
    /// the status code, the response text ("ResponseString") and, when the body is a Gateway error,
    /// the parsed <see cref="GatewayErrorResponse"/> ("GatewayError"), which
    /// Extensions.HttpRequestExceptionExtensions.TryGetGatewayErrorResponse reads.
    /// </summary>
    public class GatewayResponseDelegatingHandler : DelegatingHandler
    {
        private static readonly JsonSerializerOptions SerializerOptions = new(JsonSerializerDefaults.Web);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var response = await base.SendAsync(request, cancellationToken);
            if (response.IsSuccessStatusCode)
            {
                return response;
            }

            string? responseString = null;
            try
            {
                responseString = await response.Content.ReadAsStringAsync(cancellationToken);
            }
            catch (Exception)
            {
                // The status code alone still makes the exception.
            }

            var exception = new HttpRequestException($"{(int)response.StatusCode} - {response.ReasonPhrase}", null, response.StatusCode)
            {
                Data = { ["StatusCode"] = response.StatusCode }
            };

            if (!string.IsNullOrEmpty(responseString))
            {
                exception.Data["ResponseString"] = responseString;

                var gatewayError = TryParseGatewayError(responseString);
                if (gatewayError != null)
                {
                    exception.Data["GatewayError"] = gatewayError;
                }
            }

            response.Dispose();
            throw exception;
        }

        private static GatewayErrorResponse? TryParseGatewayError(string responseString)
        {
            try
            {
                var error = JsonSerializer.Deserialize<GatewayErrorResponse>(responseString, SerializerOptions);
                return !string.IsNullOrEmpty(error?.Error) || !string.IsNullOrEmpty(error?.ErrorCode) ? error : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
