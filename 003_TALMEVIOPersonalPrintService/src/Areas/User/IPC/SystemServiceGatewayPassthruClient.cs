/*
 * Sends gateway requests through the system service using relative API paths, so the injected
 * HttpClient must already carry a base address. Registration uses the bearer token the caller
 * passes in. A Direct Secure Release submission fetches a freshly refreshed token from the access
 * token provider and posts the job and its spool data as a single multipart request.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.DSR;
using TALMEVIO.PersonalPrint.Service.Models.Sys;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

internal class SystemServiceGatewayPassThruClient : ISystemServiceGatewayPassThruClient
{
    private readonly HttpClient _client;
    private readonly IRefreshableAccessTokenProvider _accessTokenProvider;

    public SystemServiceGatewayPassThruClient(HttpClient client,
        IRefreshableAccessTokenProvider accessTokenProvider)
    {
        // A null client fails at construction, whereas the token provider is stored as given.
        _client = client ?? throw new ArgumentNullException(nameof(client));
        _accessTokenProvider = accessTokenProvider;
    }
    
    /// <summary>
    /// Issues a GET to the registration endpoint and returns the deserialized registration result
    /// from the response.
    /// </summary>
    public async Task<SystemServiceRegistrationResult> RegisterWithGatewayAsync(string accessToken)
    {
        using HttpRequestMessage request = new(HttpMethod.Get, new Uri("api/system/Registration", UriKind.Relative))
        {
            Headers =
            {
                Authorization = new AuthenticationHeaderValue("Bearer", accessToken)
            }
        };

        using var response = await _client.SendAsync(request);
        var content = await response.DeserializeAsync<SystemServiceRegistrationResult>();
        return content.DeserializedContent;
    }

    public async Task<SubmitDirectSecureReleaseResult> SubmitDirectSecureReleaseAsync(ManagedJob job, Stream spoolStream)
    {
        // The job is cloned for Direct Secure Release before serialization, so the caller's
        // ManagedJob object itself is not sent.
        using var jsonContent = new JsonContent<ManagedJob>(job.CloneForDirectSecureRelease());
        jsonContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

        // The spool stream is wrapped without buffering and is read while the request is sent.
        using var spoolContent = new StreamContent(spoolStream);
        spoolContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

        using HttpRequestMessage request = new(HttpMethod.Post, new Uri("api/system/dsr", UriKind.Relative))
        {
            Headers =
            {
                Authorization = new AuthenticationHeaderValue("Bearer", await _accessTokenProvider.GetAccessTokenAsync(forceRefresh: true))
            },
            Content = new MultipartContent("related", Guid.NewGuid().ToString("D"))
            {
                jsonContent, 
                spoolContent
            }
        };
        
        using var response = await _client.SendAsync(request);
        await using var rspStream = await response.Content.ReadAsStreamAsync();
        // The response body is deserialized with the same serializer options the IPC layer uses.
        return (await JsonSerializer.DeserializeAsync<SubmitDirectSecureReleaseResult>(rspStream, SystemServiceIpc.IpcSerializerOptions))!;
    }
}
