using System.Globalization;
using TALMEVIO.Extensions;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// Signs in to the Director's single sign-on endpoint with the Windows credentials of the user
/// (the HttpClient is set up with default credentials).
/// </summary>
public class DirectorSingleSignOn : IDirectorSingleSignOn
{
    private readonly HttpClient _httpClient;
    private readonly IDirectorJsonObjectSerializer _serializer;

    public DirectorSingleSignOn(HttpClient httpClient, IDirectorJsonObjectSerializer serializer)
    {
        _httpClient = httpClient;
        _serializer = serializer;
    }

    public async Task<DeserializedHttpResponseMessage<DirectorAuthenticationResult>> AttemptAsync(Uri uri)
    {
        // The SSO endpoint sits next to the credential endpoint (api/authenticate) the tester
        // uses; the language is the current UI culture.
        var ssoUri = new UriBuilder(uri).WithPaths("api", "authenticate", "sso").Uri;
        var httpResponse = await _httpClient.PostAsync(
            ssoUri,
            new FormUrlEncodedContent([
                KeyValuePair.Create("language", CultureInfo.CurrentUICulture.Name)
            ]));
        return (await httpResponse.DeserializeAsync<DirectorAuthenticationResult>(_serializer))!;
    }
}
