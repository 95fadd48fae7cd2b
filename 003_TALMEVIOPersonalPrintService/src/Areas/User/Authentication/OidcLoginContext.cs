using IdentityModel.OidcClient;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

/// <summary>
/// One browser sign-in through <see cref="OidcCustomUrlLoginProcessor"/>: the client options (with
/// the custom redirect URL), extra front-channel parameters and progress callbacks.
/// </summary>
public class OidcLoginContext
{
    public OidcLoginContext(OidcClientOptions options)
    {
        Options = options;
    }

    public OidcClientOptions Options { get; }

    /// <summary>
    /// Extra parameters sent with the authorize request.
    /// </summary>
    public IEnumerable<KeyValuePair<string, string>>? Parameters { get; init; }

    /// <summary>
    /// Called once the browser has been asked to open the authorize URL.
    /// </summary>
    public Func<Task>? OnBrowserLaunched { get; init; }

    /// <summary>
    /// Called with the callback URL once the browser sign-in has come back.
    /// </summary>
    public Func<string, Task>? OnCallbackReceived { get; init; }
}
