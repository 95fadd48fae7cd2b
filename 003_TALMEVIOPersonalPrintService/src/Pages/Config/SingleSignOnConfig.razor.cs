/*
 * Lets the user turn single sign-on on or off and, before moving on, prove it works against the
 * URL of the chosen authentication method. OnInitialized reads the saved flag from the model into
 * SsoEnabled and keeps a copy in OriginalSsoValue. EnableSso writes the flag back only when
 * turning SSO off or returning to the saved value, so newly enabling it needs a test. TestSsoAsync
 * picks the URL and hands off to a per-method helper that fills SsoTestResult and SsoTestReason,
 * then stores the outcome in the model. CanNext combines these fields to decide whether advancing
 * is allowed.
 */
using System.Security.Cryptography;
using IdentityModel.Client;
using TALMEVIO.OIDC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config;

public partial class SingleSignOnConfig {
    [Parameter]
    public ConfigModel Model { get; set; }

    [Parameter]
    public EventCallback OnNext { get; set; }

    [Parameter]
    public EventCallback OnBack { get; set; }


    [Inject]
    IGatewayDiscoveryCache GatewayDiscoveryCache { get; set; }

    [Inject]
    IUserServiceGatewayInteraction GatewayInteraction { get; set; }

    [Inject]
    IGatewayWindowsAuthClient GatewaySso { get; set; }

    [Inject]
    IDirectorSingleSignOn DirectorSso { get; set; }

    [Inject]
    IServerXSingleSignOn ServerXSso { get; set; }

    [Inject]
    IStringLocalizer<ConfigLocalization> L { get; set; }

    [Inject]
    IStringLocalizer<Localization> G { get; set; }


    [Parameter]
    public bool SsoEnabled { get; set; }

    private bool IsTestingSso { get; set; }
    private bool? SsoTestResult { get; set; }
    private string SsoTestReason { get; set; }
    private Uri SsoUrl { get; set; }
    private bool OriginalSsoValue { get; set; }

    /// <summary>
    /// True when SSO is off, when it matches the saved value and has not been tested, or when the
    /// last test passed. Example: saved false, user enables SSO, and CanNext stays false until a
    /// test returns true.
    /// </summary>
    private bool CanNext
        => !SsoEnabled || (OriginalSsoValue == SsoEnabled && !SsoTestResult.HasValue) || (SsoTestResult.HasValue && SsoTestResult.Value);

    protected override void OnInitialized() {
        base.OnInitialized();

        // Model can arrive null as a parameter, so defaults are created here to keep later
        // Model.Login accesses from throwing.
        Model ??= new();
        Model.Login ??= new();

        OriginalSsoValue = Model.Login.AttemptSingleSignOn;
        SsoEnabled = OriginalSsoValue;
    }

    private void EnableSso(ChangeEventArgs e) {
        if (e.Value != null) {
            SsoEnabled = (bool)e.Value;
            // Enabling SSO when it was saved as off leaves the model unchanged; only a test in
            // TestSsoAsync sets it to true.
            if (!SsoEnabled || OriginalSsoValue == SsoEnabled) {
                Model.Login.AttemptSingleSignOn = SsoEnabled;
            }
        }
    }

    private async Task TestSsoAsync() {
        IsTestingSso = true;

        // Any method other than Director or Gateway uses ServerXUrl, matching the default branch
        // of the dispatch below.
        SsoUrl = Model.Login.AuthenticationMethod switch {
            AuthenticationMethod.Director => Model.DirectorUrl,
            AuthenticationMethod.Gateway => Model.GatewayUrl,
            _ => Model.ServerXUrl
        };

        SsoTestResult = default;
        SsoTestReason = default;
        // Renders the busy state and clears the previous result before the awaits start.
        StateHasChanged();

        // A missing URL counts as a failed test with no reason.
        if (SsoUrl is null) {
            IsTestingSso = false;
            SsoTestResult = false;
            return;
        }

        try {
            switch (Model.Login.AuthenticationMethod) {
                case AuthenticationMethod.Gateway:
                    await AttemptGatewaySsoAsync();
                    break;
                case AuthenticationMethod.Director:
                    await AttemptDirectorSsoAsync();
                    break;
                case AuthenticationMethod.ServerX:
                default:
                    await AttemptServerXSsoAsync();
                    break;
            }
        }
        catch(Exception ex) {
            // An exception from any helper becomes a failed test that shows the exception message.
            SsoTestResult = false;
            SsoTestReason = ex.Message;
        }
        IsTestingSso = false;
        // Every helper path and this catch assign SsoTestResult, so it has a value here, and the
        // test outcome replaces the model's flag.
        Model.Login.AttemptSingleSignOn = SsoTestResult.Value;
    }

    private async Task AttemptGatewaySsoAsync() {
        // GatewayUrl is not null here, because TestSsoAsync returns early when the selected URL is
        // null.
        var result = await GatewayDiscoveryCache.GetDiscoveryAsync(Model.GatewayUrl.ToString(), OidcDefaults.DiscoveryPolicy);
        if (result.IsError) {
            SsoTestResult = false;
            SsoTestReason = "Failed to retrieve Gateway discovery document - " + result.Error;
            return;
        }

        try {
            await GatewaySso.TestWindowsAuthAsync(result);
            SsoTestResult = true;
        }
        catch (Exception ex) {
            SsoTestResult = false;
            SsoTestReason = ex.Message;
        }
    }

    private async Task AttemptDirectorSsoAsync() {
        var result = await DirectorSso.AttemptAsync(Model.DirectorUrl);
        SsoTestResult = result.IsSuccessful;
        if (!result.IsSuccessful) {
            // The reason comes from the response body first, then the HTTP reason phrase, then a
            // localized fallback.
            SsoTestReason = result.DeserializedContent?.Reason?.ToString() 
                ?? result.ResponseMessage?.ReasonPhrase
                ?? L["Unknown error"];
        }
    }

    private async Task AttemptServerXSsoAsync() {
        var result = await ServerXSso.AttemptAsync(Model.ServerXUrl);
        // A null or empty session ID counts as a failure.
        SsoTestResult = !string.IsNullOrEmpty(result);
        if (!SsoTestResult.Value) {
            SsoTestReason = L["No session ID received from ServerX."];
        }
    }

    private async Task BackAsync() {
        await OnBack.InvokeAsync(this);
    }

    private async Task SkipAsync() {
        await OnNext.InvokeAsync(this);
    }

    /// <summary>
    /// Next and Skip both invoke OnNext and pass this component.
    /// </summary>
    private async Task NextAsync() {
        await OnNext.InvokeAsync(this);
    }
}
