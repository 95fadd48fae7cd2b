/*
 * Checks that a URI points at a Personal Print Director by posting fixed form credentials to its
 * authenticate endpoint. The check passes only on a success status code with a body that
 * deserializes to a token or a reason; otherwise it throws.
 */
using TALMEVIO.Extensions;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;
using TALMEVIO.PersonalPrint.Service.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public class DirectorUriTester : IDirectorUriTester
{
    private readonly HttpClient _httpClient;

    public DirectorUriTester(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task TestDirectorUri(Uri uri)
    {
        // Builds the authenticate endpoint from the given base URI.
        var authUri = new UriBuilder(uri).WithPaths("api", "authenticate").Uri;
        using var httpResponse = await _httpClient.PostAsync(
            authUri,
            new FormUrlEncodedContent([
                KeyValuePair.Create("username", "username"),
                KeyValuePair.Create("password", "password"),
                KeyValuePair.Create("language", "")
            ]));
        var response = await httpResponse.DeserializeAsync<DirectorAuthenticationResult>();
        // A non-success status throws here, before the body is inspected.
        response.ResponseMessage.EnsureSuccessStatusCode();
        // Either field present counts as a Director reply, so a rejection that carries a reason
        // still passes.
        if (string.IsNullOrEmpty(response.DeserializedContent?.Token) &&
            response.DeserializedContent?.Reason is null)
        {
            // API authenticate endpoint should return a specific result
            throw new InvalidDataException("Did not receive a valid Personal Print Director response");
        }
    }
}
