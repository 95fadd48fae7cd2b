/*
 * Code-behind for a Blazor login component offering two sign-in paths: a username/password form
 * submit, and a browser-based flow. On initialization it fills the username from a default remote
 * login id and picks a pre-login language that matches the user's culture. Each attempt builds a
 * fresh auth context whose progress callback pushes localized progress text into the UI. On
 * success the ticket goes to the parent through OnAuthenticationSuccess. On failure the error
 * becomes a localized ValidationMessage, and IsAuthenticating brackets every attempt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Authentication;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Logging.Structured;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.Exceptions;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.i18n;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Shared;

public partial class LoginForm : ComponentBase
{
    [Parameter] public EventCallback<AuthenticationTicket> OnAuthenticationSuccess { get; set; }
    [Parameter] public EventCallback OnAuthenticating { get; set; }
    [Parameter] public bool AllowCancel { get; set; }

    [Parameter] public bool ShowWindowControls { get; set; }

    [Parameter] public EventCallback OnCancel { get; set; }

    /// <summary>
    /// Read-only view of the username currently bound to the form, for parent components.
    /// </summary>
    public string LoginId => Credentials.Username;

    private bool IsAuthenticating { get; set; }

    private string ProgressMessage { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // A null default id becomes an empty string, so the bound username is never null.
        Credentials.Username = await DefaultRemoteLoginId.GetDefaultRemoteLoginIdAsync() ?? string.Empty;

        _supportedLanguages = (await LanguageSupport.GetSupportedLanguagesBeforeLoginAsync()).ToList();

        var cultureInfo = await UserCultureProvider.GetUserCultureAsync();

        // Lookup order: exact culture name, then a zh-TW to zh-Hant mapping, then the two-letter
        // language code. For example, "pt-BR" with only "pt" supported gives "pt". If nothing
        // matches, Language stays "", which is the initial value.
        if (_supportedLanguages.Any(x => x.Value == cultureInfo.Name))
        {
            Language = cultureInfo.Name;
        }
        else
        {
            if (cultureInfo.Name == "zh-TW")
            {
                if (_supportedLanguages.Any(x => x.Value == "zh-Hant"))
                {
                    Language = "zh-Hant";
                    // Returning here keeps the two-letter fallback from replacing zh-Hant with
                    // "zh".
                    return;
                }
            }

            if (_supportedLanguages.Any(x => x.Value == cultureInfo.TwoLetterISOLanguageName))
            {
                Language = cultureInfo.TwoLetterISOLanguageName;
            }
        }
    }

    [Inject] private ILanguageSupport LanguageSupport { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }
    [Inject] private IOptionsMonitor<LoginConfiguration> LoginConfig { get; set; }
    [Inject] private ISystemServiceClient SystemServiceClient { get; set; }
    [Inject] private ILogger<LoginForm> Logger { get; set; }
    [Inject] private IStringLocalizer<Localization> L { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private IUserCultureProvider UserCultureProvider { get; set; }
    [Inject] private IDefaultRemoteLoginIdProvider DefaultRemoteLoginId { get; set; }
    [Inject] private PersistentAuthenticationStateProvider PersistentAuthenticationStateProvider { get; set; }
    [Inject] private Areas.User.Authentication.IAuthenticationService AuthenticationService { get; set; }

    /// <summary>
    /// Getter-only, so the form binds to and mutates this single instance, and both login handlers
    /// read it.
    /// </summary>
    private Credentials Credentials { get; } = new();
    private string ValidationMessage { get; set; } = "";
    private string Language { get; set; } = "";

    /// <summary>
    /// Each call creates a new context, so every attempt reports progress through
    /// AuthenticationProgressChangedAsync on this component.
    /// </summary>
    private UserAuthenticationContext GetAuthContext()
    {
        return new UserAuthenticationContext
            { ProgressChanged = AuthenticationProgressChangedAsync };
    }

    private async Task HandleLoginSubmitAsync()
    {
        // Set before awaiting so the UI can reflect the in-flight attempt; the finally block
        // always clears it.
        IsAuthenticating = true;
        try
        {
            var result = await AuthenticationService.AuthenticateAsync(
                Credentials.Username,
                Credentials.Password,
                Language,
                GetAuthContext()
            );

            if (result.Succeeded)
            {
                await OnAuthenticationSuccess.InvokeAsync(result.Ticket);
            }
            else
            {
                // Maps each known failure type to a localized message. An unknown type, or a null
                // Failure, throws ArgumentOutOfRangeException, which the catch below logs and
                // turns into the generic unexpected-error message.
                ValidationMessage = result.Failure switch
                {
                    InvalidCredentialException => L[
                        "Authentication failed - please confirm your username and password and try again."],
                    RemoteAuthenticationConnectivityException => L[
                        "Authentication failed due to connectivity issues - please contact your system administrator for assistance."],
                    InvalidAuthenticationResponseException => L[
                        "Authentication failed due to an invalid response received from the authentication service - please contact your system administrator for assistance."],
                    RemoteAuthenticationFailureException =>
                        L[
                            "Authentication failed due to an error reported by the authentication service - please contact your system administrator for assistance."],
                    RemoteAuthenticationTlsValidationException => L[
                        "Authentication failed due to SSL/TLS validation errors - please contact your system administrator for assistance."],
                    _ => throw new ArgumentOutOfRangeException(nameof(result),
                        "Unexpected authentication service exception: " +
                        result.Failure?.GetType().FullName)
                };
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Unhandled authentication exception");
            ValidationMessage =
                L["Authentication failed due to an unexpected error - Please contact your system administrator for assistance."];
        }
        finally
        {
            // Runs on success, failure and exception alike, so the form never stays stuck in the
            // authenticating state.
            IsAuthenticating = false;
        }
    }

    /// <summary>
    /// Called by the authentication service during an attempt. The localized text is computed
    /// first, then state changes run inside InvokeAsync so they execute on the component's
    /// dispatcher before re-rendering.
    /// </summary>
    private async Task AuthenticationProgressChangedAsync(AuthenticationProgress progress, string message)
    {
        Logger.WithProperty("progress", progress)
            .WithProperty("message", message)
            .LogDebug("Authentication progress changed");

        var msg = progress.GetMessage(L);

        await InvokeAsync(async () =>
        {
            ProgressMessage = msg;

            StateHasChanged();

            // Once the auth code is being redeemed, the JS "raiseWindow" function is called to
            // bring the window forward again.
            if (progress == AuthenticationProgress.RedeemingAuthCode)
            {
                await JSRuntime.InvokeAsync<bool>("raiseWindow");
            }
        });
    }

    private async Task LanguageChangedAsync(ChangeEventArgs e)
    {
        // A null select value becomes "", so Language is never null.
        Language = e.Value?.ToString() ?? "";

        // The "Automatic" option is stored as an empty culture, while any other choice is stored
        // as its culture name.
        await UserCultureProvider.SetUserCultureAsync(Language == AutomaticValue
            ? ""
            : Language);
    }

    /// <summary>
    /// Empty until OnInitializedAsync replaces it with the languages supported before login.
    /// </summary>
    private List<Language> _supportedLanguages = new();

    private async Task CancelAsync()
    {
        await OnCancel.InvokeAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Window-control JS setup runs only after the first render, once the DOM exists, and never
        // again on later renders.
        if (firstRender)
        {
            await JSRuntime.InvokeVoidAsync("initializeWindowControls");
        }
    }

    private async Task HandleLoginClickAsync()
    {
        IsAuthenticating = true;

        try
        {
            // The browser flow takes no username, password or language from the form, only the
            // progress context.
            var result = await AuthenticationService.AuthenticateByBrowserAsync(GetAuthContext());

            if (result.Succeeded)
            {
                await OnAuthenticationSuccess.InvokeAsync(result.Ticket);
            }
            else
            {
                // Same failure-to-message mapping as the form submit: unknown failure types throw
                // and fall to the generic message in the catch below.
                ValidationMessage = result.Failure switch
                {
                    InvalidCredentialException => L[
                        "Authentication failed - please confirm your username and password and try again."],
                    RemoteAuthenticationConnectivityException => L[
                        "Authentication failed due to connectivity issues - please contact your system administrator for assistance."],
                    InvalidAuthenticationResponseException => L[
                        "Authentication failed due to an invalid response received from the authentication service - please contact your system administrator for assistance."],
                    RemoteAuthenticationFailureException =>
                        L[
                            "Authentication failed due to an error reported by the authentication service - please contact your system administrator for assistance."],
                    RemoteAuthenticationTlsValidationException => L[
                        "Authentication failed due to SSL/TLS validation errors - please contact your system administrator for assistance."],
                    _ => throw new ArgumentOutOfRangeException(nameof(result),
                        "Unexpected authentication service exception: " + result.Failure?.GetType().FullName)
                };
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Unhandled authentication exception");
            ValidationMessage =
                L["Authentication failed due to an unexpected error - Please contact your system administrator for assistance."];
        }
        finally
        {
            IsAuthenticating = false;

            // The window is raised after every browser attempt, whether it succeeded, failed or
            // threw.
            await JSRuntime.InvokeAsync<bool>("raiseWindow");
        }
    }

    /// <summary>
    /// Option value of the language selector that means "follow the user's culture" rather than a
    /// fixed language.
    /// </summary>
    private const string AutomaticValue = "Automatic";
}
