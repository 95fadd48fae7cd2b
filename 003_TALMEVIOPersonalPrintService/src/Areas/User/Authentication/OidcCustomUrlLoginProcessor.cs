using System.Collections.Concurrent;
using System.Web;
using IdentityModel.OidcClient;
using TALMEVIO.Logging.Structured;
using TALMEVIO.OIDC;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

/// <summary>
/// Drives OIDC browser sign-ins whose redirect URL is a custom URL scheme: the browser hands the
/// callback URL to the user service (POST api/user/authentication/oidc), which passes it to
/// <see cref="ProcessCallback"/>; the waiting sign-in is matched by its state and finished.
/// </summary>
public class OidcCustomUrlLoginProcessor
{
    private readonly ConcurrentDictionary<string, TaskCompletionSource<string>> _pendingLogins = new();
    private readonly ILogger<OidcCustomUrlLoginProcessor> _logger;

    public OidcCustomUrlLoginProcessor(ILogger<OidcCustomUrlLoginProcessor> logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// How long a sign-in waits for its callback.
    /// </summary>
    public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(5);

    public async Task<OidcCustomUrlLoginResult> LoginAsync(OidcLoginContext context, CancellationToken cancellationToken = default)
    {
        var client = new OidcClient(context.Options);

        AuthorizeState state;
        try
        {
            state = await client.PrepareLoginAsync(new IdentityModel.Client.Parameters(context.Parameters ?? []), cancellationToken);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to prepare OIDC login");
            return Fail(OidcLoginFailureType.InitializationError, ex.Message);
        }

        var callback = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        if (!_pendingLogins.TryAdd(state.State, callback))
        {
            return Fail(OidcLoginFailureType.DuplicateState, "A login with the same state is already pending");
        }

        using var logScope = _logger.WithProperty("authority", context.Options.Authority)
            .WithProperty("redirectUri", context.Options.RedirectUri)
            .BeginScope();

        try
        {
            try
            {
                SystemBrowser.OpenBrowser(state.StartUrl);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to launch the browser for OIDC login");
                return Fail(OidcLoginFailureType.BrowserError, ex.Message);
            }

            if (context.OnBrowserLaunched != null)
            {
                await context.OnBrowserLaunched();
            }

            string callbackUrl;
            try
            {
                callbackUrl = await callback.Task.WaitAsync(Timeout, cancellationToken);
            }
            catch (TimeoutException)
            {
                _logger.LogWarning("Timed out waiting for the OIDC login callback");
                return Fail(OidcLoginFailureType.TimedOut, "Timed out waiting for the login callback");
            }
            catch (OperationCanceledException)
            {
                return Fail(OidcLoginFailureType.OperationCanceled, "The login was canceled");
            }

            if (context.OnCallbackReceived != null)
            {
                await context.OnCallbackReceived(callbackUrl);
            }

            // The token request needs a redirect URI: without one of its own (the authority then
            // chose where to send the browser), it is the URL the callback came to.
            state.RedirectUri ??= callbackUrl.Split('?', '#')[0];

            try
            {
                var result = await client.ProcessResponseAsync(callbackUrl, state, cancellationToken: cancellationToken);
                return new OidcCustomUrlLoginResult
                {
                    LoginResult = result,
                    Error = result.Error,
                    ErrorDescription = result.ErrorDescription
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to redeem the OIDC authorization code");
                return Fail(OidcLoginFailureType.RedeemCodeError, ex.Message);
            }
        }
        finally
        {
            _pendingLogins.TryRemove(state.State, out _);
        }
    }

    /// <summary>
    /// Hands a callback URL to the sign-in waiting for its state. The state is read from the URL
    /// when not given. Returns false when no sign-in waits for it.
    /// </summary>
    public bool ProcessCallback(string url, string? state)
    {
        if (string.IsNullOrEmpty(state) && Uri.TryCreate(url, UriKind.Absolute, out var uri))
        {
            state = HttpUtility.ParseQueryString(uri.Query)["state"];
        }

        if (state != null && _pendingLogins.TryGetValue(state, out var callback))
        {
            return callback.TrySetResult(url);
        }

        _logger.LogWarning("Received an OIDC callback for no pending login");
        return false;
    }

    private static OidcCustomUrlLoginResult Fail(string error, string? description) =>
        new() { Error = error, ErrorDescription = description };
}
