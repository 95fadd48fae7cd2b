/*
 * Signs the user in through one handler, picked on each call from the injected set by matching its
 * Method against the configured authentication method. A missing config or Login section counts as
 * None. The Is...Supported flags and each sign-in entry point test that handler against one
 * capability interface. A mismatch yields a failed AuthenticateResult instead of a thrown
 * exception, and log-off simply does nothing. Supported sign-ins run through RunAsync, which
 * supplies a context when none is given and reports progress before and after the handler call.
 */
using TALMEVIO.Gateway.API;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.Security;
using Microsoft.AspNetCore.Authentication;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

/// <summary>
/// Stages sent through UserAuthenticationContext.UpdateProgressAsync; of these, RunAsync below
/// reports only StartAuthentication, AuthenticationComplete and AuthenticationFailed.
/// </summary>
public enum AuthenticationProgress
{
    StartAuthentication,
    RetrievingDiscoveryData,
    RetrievingClientConfig,
    BrowserLaunched,
    RedeemingAuthCode,
    ProcessingResponse,
    RegisteringClient,
    LoginError,
    RegisterAppIntegration,
    RegistrationFailed,
    AuthenticationComplete,
    AuthenticationFailed,
    AuthenticationCanceled,
    AttemptingSso,
    ValidatingCredentials
}

public interface IAuthenticationRequestHandler
{
    string DisplayName { get; }
    string Issuer { get; }

    /// <summary>
    /// The service compares this value with the configured method and takes the first match, so a
    /// second handler with the same value is never reached through it.
    /// </summary>
    AuthenticationMethod Method { get; }
}

public interface ICredentialAuthenticationHandler : IAuthenticationRequestHandler
{
    Task<AuthenticateResult> AuthenticateAsync(UserAuthenticationContext context, string username, string password, string language);
}

public interface ISingleSignOnAuthenticationHandler : IAuthenticationRequestHandler
{
    Task<AuthenticateResult> AttemptSingleSignOnAsync(UserAuthenticationContext context);
}

/// <summary>
/// Does not extend IAuthenticationRequestHandler, while the service's handler set is typed on that
/// interface; a browser handler is found only if its class implements both.
/// </summary>
public interface IBrowserDrivenSignOnAuthenticationHandler
{
    Task<AuthenticateResult> AuthenticateAsync(UserAuthenticationContext context);
}

public interface ILogoffAuthenticationHandler : IAuthenticationRequestHandler
{
    Task LogoffAsync();
}

public interface IAuthenticationService
{
    bool IsEnabled { get; }
    bool IsLogoffSupported { get; }
    bool IsSingleSignOnSupported { get; }
    bool IsCredentialSignOnSupported { get; }

    bool IsBrowserDrivenSignOnSupported { get; }

    Task<AuthenticateResult> AttemptSingleSignOnAsync(UserAuthenticationContext context = null);

    Task<AuthenticateResult> AuthenticateAsync(string username, string password, string language, UserAuthenticationContext context = null);
    Task<AuthenticateResult> AuthenticateByBrowserAsync(UserAuthenticationContext context = null);
    Task LogoffAsync();
}

/// <summary>
/// String codes naming why an OIDC login failed; anything matching on them compares the exact text,
/// so a changed value no longer matches.
/// </summary>
public static class OidcLoginFailureType
{
    public const string DuplicateState = "duplicate_state";
    public const string TimedOut = "timed_out";
    public const string InitializationError = "init_error";
    public const string BrowserError = "browser_error";
    public const string RedeemCodeError = "redeem_code_error";
    public const string OperationCanceled = "operation_canceled";
}

/// <summary>
/// Signs the user in with the registered handler whose method is the configured authentication
/// method; an operation the handler does not support fails with an
/// <see cref="Exceptions.InvalidAuthenticationOperationException"/>.
/// </summary>
public class AuthenticationService : IAuthenticationService
{
    private readonly IEnumerable<IAuthenticationRequestHandler> _handlers;
    private readonly Microsoft.Extensions.Options.IOptionsMonitor<AuthenticationConfig> _authConfig;

    public AuthenticationService(IEnumerable<IAuthenticationRequestHandler> handlers,
        Microsoft.Extensions.Options.IOptionsMonitor<AuthenticationConfig> authConfig)
    {
        _handlers = handlers;
        _authConfig = authConfig;
    }

    /// <summary>
    /// Read on every call, so a configuration change applies to the next sign-in.
    /// </summary>
    private IAuthenticationRequestHandler? Handler
    {
        get
        {
            var method = _authConfig.CurrentValue?.Login?.AuthenticationMethod ?? AuthenticationMethod.None;
            // With no matching handler this returns null, which makes IsEnabled false and every
            // sign-in return the not-supported failure; for example, method None with no handler
            // declaring None gives null.
            return _handlers.FirstOrDefault(h => h.Method == method);
        }
    }

    public bool IsEnabled => Handler != null;
    public bool IsLogoffSupported => Handler is ILogoffAuthenticationHandler;
    public bool IsSingleSignOnSupported => Handler is ISingleSignOnAuthenticationHandler;
    public bool IsCredentialSignOnSupported => Handler is ICredentialAuthenticationHandler;
    public bool IsBrowserDrivenSignOnSupported => Handler is IBrowserDrivenSignOnAuthenticationHandler;

    public async Task<AuthenticateResult> AttemptSingleSignOnAsync(UserAuthenticationContext context = null)
    {
        // The pattern match captures the handler once, so the call below uses the handler that
        // passed the check even if configuration changes in between.
        if (Handler is not ISingleSignOnAuthenticationHandler handler)
        {
            return NotSupported("single sign-on");
        }

        return await RunAsync(context, ctx => handler.AttemptSingleSignOnAsync(ctx));
    }

    public async Task<AuthenticateResult> AuthenticateAsync(string username, string password, string language, UserAuthenticationContext context = null)
    {
        if (Handler is not ICredentialAuthenticationHandler handler)
        {
            return NotSupported("credential sign-on");
        }

        return await RunAsync(context, ctx => handler.AuthenticateAsync(ctx, username, password, language));
    }

    public async Task<AuthenticateResult> AuthenticateByBrowserAsync(UserAuthenticationContext context = null)
    {
        if (Handler is not IBrowserDrivenSignOnAuthenticationHandler handler)
        {
            return NotSupported("browser sign-on");
        }

        return await RunAsync(context, ctx => handler.AuthenticateAsync(ctx));
    }

    public async Task LogoffAsync()
    {
        // Without a handler that supports log-off, the call completes without doing anything.
        if (Handler is ILogoffAuthenticationHandler handler)
        {
            await handler.LogoffAsync();
        }
    }

    /// <summary>
    /// Reports the start and the end state of the attempt around the handler call.
    /// </summary>
    private static async Task<AuthenticateResult> RunAsync(UserAuthenticationContext? context, Func<UserAuthenticationContext, Task<AuthenticateResult>> authenticate)
    {
        // A null context is replaced with a new one, so progress reporting always has a target.
        context ??= new UserAuthenticationContext();
        await context.UpdateProgressAsync(AuthenticationProgress.StartAuthentication);

        // An exception from the handler propagates from here, and then neither end state is
        // reported.
        var result = await authenticate(context);

        await context.UpdateProgressAsync(result.Succeeded
            ? AuthenticationProgress.AuthenticationComplete
            : AuthenticationProgress.AuthenticationFailed);
        return result;
    }

    /// <summary>
    /// The failure is carried inside the result rather than thrown, and no progress is reported
    /// because RunAsync is never reached.
    /// </summary>
    private static AuthenticateResult NotSupported(string operation) =>
        AuthenticateResult.Fail(new Exceptions.InvalidAuthenticationOperationException(
            $"The configured authentication method does not support {operation}"));
}
