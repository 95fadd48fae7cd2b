/*
 * Runs an OIDC browser login for an app integration and turns it into a settings update request
 * that carries the refresh token. Subclasses only supply client options; this class adds default
 * scopes and runs the login through the shared OidcCustomUrlLoginProcessor. It maps each failure
 * code to a progress notification on the context. Progress flows out through the context, from
 * retrieving discovery data to browser launch and code redemption, and finally to a failure or
 * error state. Every failed path returns null instead of throwing.
 */
using IdentityModel.OidcClient;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.Gateway.API.Serialization;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations.OIDC;

/// <summary>
/// The self-referencing constraint lets the logger be typed to the concrete subclass.
/// </summary>
public abstract class BaseAppIntegrationOidcAuthMethod<TImpl> : IAppIntegrationAuthMethod
    where TImpl : BaseAppIntegrationOidcAuthMethod<TImpl>
{
    private readonly OidcCustomUrlLoginProcessor _callbackProcessor;
    private readonly ILogger<TImpl> _logger;

    protected BaseAppIntegrationOidcAuthMethod(AppIntegrationType type, OidcCustomUrlLoginProcessor callbackProcessor, ILogger<TImpl> logger)
    {
        _callbackProcessor = callbackProcessor;
        _logger = logger;
        AppIntegrationType = type;
    }

    public AppIntegrationType AppIntegrationType { get; }

    /// <summary>
    /// Returns null when options are missing, the login fails or no refresh token arrives; in the
    /// first two cases the failure notification has already been sent further down.
    /// </summary>
    public async Task<AppIntegrationUserSettingsUpdateRequest?> AuthenticateAsync(AppIntegrationAuthContext context)
    {
        await context.NotifyProgressChangedAsync(
            AuthenticationProgress.RetrievingDiscoveryData,
            detail: null);
        
        var loginResult = await AuthenticateOidcAsync(context);
        if (loginResult is null || loginResult.IsError)
            return null;
        
        // Scopes come from the token response when it has any. Otherwise the integration's
        // configured scopes are used, and if those are null too, an empty list.
        if(!string.IsNullOrEmpty(loginResult.RefreshToken))
            return new AppIntegrationUserSettingsUpdateRequest
            {
                Token = loginResult.RefreshToken,
                Scopes = loginResult.TokenResponse.Scope?.ToScopeList()
                         ?? context.Integration.Scopes
                         ?? []
            };
        
        // A successful login without a refresh token is still reported as a login error, since the
        // request needs that token.
        await context.NotifyProgressChangedAsync(
            AuthenticationProgress.LoginError,
            detail: "No refresh_token received in OIDC authentication response");
        
        return null;
    }

    /// <summary>
    /// Subclasses return null to abort; they are expected to notify the context of the reason
    /// first.
    /// </summary>
    protected abstract Task<OidcClientOptions?> GetClientOptionsAsync(AppIntegrationAuthContext context);

    private async Task<LoginResult?> AuthenticateOidcAsync(AppIntegrationAuthContext context)
    {
        var opts = await GetClientOptionsAsync(context);
        if (opts is null)
            return null;
        
        // Defaults are applied after the subclass builds its options, so they only fill gaps the
        // subclass left.
        ApplyDefaultOptions(context, opts);

        // The callbacks forward browser launch and callback arrival to the context as progress
        // updates.
        var loginContext = new OidcLoginContext(opts)
        {
            OnCallbackReceived = async _ =>
            {
                await context.NotifyProgressChangedAsync(
                    AuthenticationProgress.RedeemingAuthCode,
                    detail: null);
            },
            OnBrowserLaunched = async () =>
            {
                await context.NotifyProgressChangedAsync(
                    AuthenticationProgress.BrowserLaunched,
                    detail: null);
            }
        };

        var result = await _callbackProcessor.LoginAsync(loginContext, context.CancellationToken);
        // Any non-error login result is returned directly; everything else falls through to error
        // mapping.
        if (result.LoginResult is { IsError: false })
            return result.LoginResult;
        
        // Processor and protocol error codes are mapped to progress states. Local failures and a
        // duplicate state become AuthenticationFailed, cancellation gets its own state, and
        // provider-side rejections become LoginError.
        switch (result.Error)
        {
            case "browser_error":
                await context.NotifyProgressChangedAsync(
                    AuthenticationProgress.AuthenticationFailed,
                    detail: "Failed to launch web browser");
                break;
            
            case "duplicate_state":
                // A duplicate state gives no detail text.
                await context.NotifyProgressChangedAsync(
                    AuthenticationProgress.AuthenticationFailed,
                    detail: null);
                break;
            
            case "timed_out":
                await context.NotifyProgressChangedAsync(
                    AuthenticationProgress.AuthenticationFailed,
                    detail: "Login timed out");
                break;
            
            case "init_error":
                await context.NotifyProgressChangedAsync(
                    AuthenticationProgress.AuthenticationFailed,
                    detail: "Failed to initiate login");
                break;
            
            case "redeem_code_error":
                await context.NotifyProgressChangedAsync(
                    AuthenticationProgress.AuthenticationFailed,
                    detail: "Failed to complete login");
                break;
            
            case "operation_canceled":
                await context.NotifyProgressChangedAsync(
                    AuthenticationProgress.AuthenticationCanceled,
                    detail: "Login canceled");
                break;
            
            case "invalid_client":
                await context.NotifyProgressChangedAsync(
                    AuthenticationProgress.LoginError,
                    detail: "Invalid client");
                break;
            
            case "access_denied":
                await context.NotifyProgressChangedAsync(
                    AuthenticationProgress.LoginError,
                    detail: "Access denied");
                break;
            
            default:
                // An unrecognised code shows the provider's error description, or "Unknown error"
                // when none is given.
                await context.NotifyProgressChangedAsync(
                    AuthenticationProgress.LoginError,
                    detail: result.ErrorDescription ?? "Unknown error");
                break;
        }

        return null;
    }
    
    /// <summary>
    /// Turns off the user-info profile load and sets default scopes only when the options have
    /// none.
    /// </summary>
    private static void ApplyDefaultOptions(
        AppIntegrationAuthContext context,
        OidcClientOptions opts)
    {
        opts.LoadProfile = false;
        
        // apply the default scopes to use
        if (string.IsNullOrEmpty(opts.Scope))
        {
            // A set removes duplicates: configured scopes ["openid", "User.Read"] become one each
            // of openid, offline_access and User.Read, joined with single spaces. Since
            // offline_access is always requested, the provider can return the refresh token that
            // AuthenticateAsync requires.
            HashSet<string> scopes = ["openid", "offline_access"];
            if (context.Integration.Scopes is not null)
            {
                foreach (var scope in context.Integration.Scopes)
                {
                    scopes.Add(scope);
                }
            }

            opts.Scope = string.Join(' ', scopes);
        }
    }
}
