using System.Net.Http;
using System.Net.Http.Json;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Sends MFP deployment requests and status updates to the deployment service configured at
/// System:MfpDeploymentServiceUrl.
/// </summary>
internal class MfpDeploymentServiceClient : IMfpDeploymentServiceClient
{
    private readonly HttpClient _httpClient;
    private readonly IOptionsMonitor<SystemServiceConfig> _systemConfig;

    public MfpDeploymentServiceClient(HttpClient httpClient, IOptionsMonitor<SystemServiceConfig> systemConfig)
    {
        _httpClient = httpClient;
        _systemConfig = systemConfig;
    }

    public Task DeployAsync(MfpDeploymentRequest request) => PostAsync("deploy", request);

    public Task UpdateStatusAsync(MfpUpdateStatusRequest request) => PostAsync("status", request);

    private async Task PostAsync<T>(string operation, T request)
    {
        var baseUri = (_systemConfig.CurrentValue ?? new SystemServiceConfig()).MfpDeploymentServiceUrl;
        using var response = await _httpClient.PostAsJsonAsync(new Uri(baseUri.ToString().TrimEnd('/') + "/" + operation), request, Constants.JsonSerializerOptions);
        response.EnsureSuccessStatusCode();
    }
}
