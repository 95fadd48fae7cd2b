/*
 * Renders the application title bar, a collapsible main menu and, after the header, an About
 * dialog. The menu shows the username, About and Logoff, and on every OS but macOS window buttons
 * are drawn as well. OnInitializedAsync subscribes to PersistentAuthenticationStateProvider and
 * reads the current login state and username; later state changes re-render only when the
 * logged-in flag flips. The menu's open state lives in _collapseMainMenu: the menu button toggles
 * it, and script can close it through HideMainMenu, which OnAfterRenderAsync registers on the
 * first render. Dispose removes the auth event handler.
 */
#nullable enable

using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Shared;
using TALMEVIO.Util;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public class Titlebar : ComponentBase, IDisposable
{
    protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "header");
        __builder.AddAttribute(1, "id", Id);
        // For an OSName of X and the default margin, the class is "titlebar titlebar-X mb-2"; with
        // UseDefaultBottomMargin false the last part is an empty string.
        __builder.AddAttribute(2, "class", "titlebar titlebar-" + OSName + " " + (UseDefaultBottomMargin ? "mb-2" : ""));
        __builder.AddMarkupContent(3, "<div class=\"title\">Personal Print Manager</div>\n    <div class=\"flex-grow-1\"></div>\n\n    ");

        //
        // Main menu
        //
        __builder.OpenElement(4, "div");
        __builder.AddAttribute(5, "class", "main-menu " + OSName);

        __builder.OpenElement(6, "button");
        __builder.AddAttribute(7, "id", "titlebar-menu-button");
        __builder.AddAttribute(8, "type", "button");
        __builder.AddAttribute(9, "class", "titlebar-btn");
        __builder.AddAttribute(10, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(ToggleMainMenu)));
        __builder.AddMarkupContent(11, "<span class=\"oi oi-menu\"></span>");
        __builder.CloseElement();

        __builder.AddMarkupContent(12, "\n        ");

        __builder.OpenElement(13, "div");
        __builder.AddAttribute(14, "id", "titlebar-menu");
        // MainMenuCssClasses is "show" when the menu is expanded and null when collapsed; null
        // concatenates as an empty string, so a collapsed menu gets no extra class.
        __builder.AddAttribute(15, "class", "menu-content surface-1 rounded-bottom border " + OSName + " " + MainMenuCssClasses);

        //
        // User
        //
        __builder.OpenElement(16, "div");
        __builder.AddAttribute(17, "id", "menu-item-user");
        __builder.AddAttribute(18, "class", "px-3 py-2 m-1");
        __builder.AddMarkupContent(19, "<span class=\"bi bi-person-circle menu-icon mr-3\"></span>");
        __builder.OpenElement(20, "span");
        // _username is unset until OnInitializedAsync finishes its awaits, so this span stays
        // empty in any render that comes earlier.
        __builder.AddContent(21, _username);
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.AddMarkupContent(22, "\n            ");

        //
        // About
        //
        __builder.OpenElement(23, "div");
        __builder.AddAttribute(24, "id", "menu-item-about");
        __builder.AddAttribute(25, "class", "px-3 py-2 m-1 selectable clickable");
        __builder.AddAttribute(26, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleAboutDialogAsync));
        __builder.AddMarkupContent(27, "<span class=\"bi bi-question-lg menu-icon mr-3\"></span>");
        __builder.OpenElement(28, "span");
        __builder.AddContent(29, ((global::Microsoft.Extensions.Localization.IStringLocalizer)L)["About"]);
        __builder.CloseElement();
        __builder.CloseElement();

        //
        // Logoff
        //
        if (AuthService.IsLogoffSupported && IsLoggedIn)
        {
            __builder.OpenElement(30, "div");
            __builder.AddAttribute(31, "id", "menu-item-logoff");
            __builder.AddAttribute(32, "class", "px-3 py-2 m-1 selectable clickable");
            __builder.AddAttribute(33, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, HandleLogoffAsync));
            __builder.AddMarkupContent(34, "<span class=\"bi bi-box-arrow-left menu-icon mr-3\"></span>");
            __builder.OpenElement(35, "span");
            __builder.AddContent(36, ((global::Microsoft.Extensions.Localization.IStringLocalizer)L)["Logoff"]);
            __builder.CloseElement();
            __builder.CloseElement();
        }

        __builder.CloseElement(); // id="titlebar-menu"
        __builder.CloseElement(); // class="main-menu"

        //
        // Window controls
        //
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            __builder.AddMarkupContent(37, "<div class=\"window-controls\"><button id=\"titlebar-min-button\" type=\"button\" class=\"titlebar-btn btn-minimize-window\"><span class=\"window-controls-icon minimize-window\"></span></button>\n            <button id=\"titlebar-max-button\" type=\"button\" class=\"titlebar-btn btn-maximize-restore-window\"><span class=\"window-controls-icon maximize-restore-window\"></span></button>\n            <button id=\"titlebar-close-button\" type=\"button\" class=\"titlebar-btn btn-close-window\"><span class=\"window-controls-icon close-window\"></span></button></div>");
        }

        __builder.CloseElement(); // header

        __builder.AddMarkupContent(38, "\n\n");

        // The reference capture sets _aboutDialog only after this component has rendered, so the
        // About handlers can use _aboutDialog.DialogId only once a render has completed.
        __builder.OpenComponent<AboutDialog>(39);
        __builder.AddComponentParameter(40, "Username", _username);
        __builder.AddComponentParameter(41, "OnOptionChosenAsync", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnAboutDialogOptionChosenAsync));
        __builder.AddComponentReferenceCapture(42, value => _aboutDialog = (AboutDialog)value);
        __builder.CloseComponent();
    }

    #pragma warning disable 1591

    /// <summary>
    /// The OS
    /// </summary>
    public readonly string OSName = RuntimeInformationHelper.OsName;

    [Inject]
    private ILoginIdProvider LoginIdProvider { get; set; } = default!;

    [Inject]
    private IOptionsMonitor<LoginConfiguration> LoginConfig { get; set; } = default!;

    [Inject]
    private ILogger<Titlebar> Logger { get; set; } = default!;

    [Inject]
    private PersistentAuthenticationStateProvider PersistentAuthenticationStateProvider { get; set; } = default!;

    [Inject]
    private IAuthenticationService AuthService { get; set; } = default!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private IStringLocalizer<Localization> L { get; set; } = default!;

    [Parameter]
    public string Id { get; set; } = "dashboard-header";

    /// <summary>
    /// Set to true to get the default margin between the title bar and the body. If you're using a different kind of layout, then set to false and then set your own margin in CSS/scss.
    /// </summary>
    [Parameter]
    public bool UseDefaultBottomMargin { get; set; } = true;

    // Set this to initially be collapsed
    private bool _collapseMainMenu = true;
    /// <summary>
    /// Set by the component reference capture in BuildRenderTree, not by injection.
    /// </summary>
    private AboutDialog _aboutDialog = default!;

    private string MainMenuCssClasses => _collapseMainMenu ? null : "show";

    /// <summary>
    /// Gets the whether the user authenticated status
    /// </summary>
    public bool IsLoggedIn { get; private set; }

    /// <summary>
    /// Gets the username of the remote user
    /// </summary>
    private string _username { get; set; }

    /// <summary>
    /// Toggle the open/close state on the main menu 
    /// </summary>
    public void ToggleMainMenu()
    {
        // No StateHasChanged is needed because this runs as a Blazor event callback, which
        // re-renders afterwards.
        _collapseMainMenu = !_collapseMainMenu;
    }

    // invokable from JS Interop
    [JSInvokable]
    public void HideMainMenu()
    {
        // Called from script, outside Blazor's event callbacks, so it must request a render
        // itself; the early return avoids a render when the menu is already closed.
        if (_collapseMainMenu) { return; }
        _collapseMainMenu = true;
        StateHasChanged();
    }

    public void LanguageChanged() => StateHasChanged();

    #region Component Lifecycle Methods

    protected override async Task OnInitializedAsync()
    {
#pragma warning disable CS8305 // Type is for evaluation purposes only and is subject to change or removal in future updates.
        // Subscribing before reading the current state means a change raised during that await is
        // still delivered to AuthStateChanged.
        PersistentAuthenticationStateProvider.AuthenticationStateChanged += AuthStateChanged;
        SetLoggedIn(await PersistentAuthenticationStateProvider.GetAuthenticationStateAsync());
#pragma warning restore CS8305 // Type is for evaluation purposes only and is subject to change or removal in future updates.

        // Runs after the login state is set; until it finishes, the menu and the About dialog
        // receive no username.
        _username = await GetUsernameAsync();
    }

    /// <summary>
    /// The handler has to match a void-returning event delegate, so it is async void. The login
    /// flag is saved before awaiting the new state, so only a real flip between logged in and out
    /// triggers a render.
    /// </summary>
    private async void AuthStateChanged(Task<AuthenticationState> stateTask) => await InvokeAsync(async () =>
    {
        var wasLoggedIn = IsLoggedIn;
        var state = await stateTask;
        SetLoggedIn(state);
        if (wasLoggedIn != IsLoggedIn)
        {
            StateHasChanged();
        }
    });

    /// <summary>
    /// A missing identity counts as logged out.
    /// </summary>
    private void SetLoggedIn(AuthenticationState state)
    {
        // Don't use IsLoggedIn here, otherwise StateHasChanged may not be called
        IsLoggedIn = state.User.Identity?.IsAuthenticated ?? false;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs only on the first render, when the header elements exist in the DOM, so the script
        // setup and the DotNetObjectReference handed to bindClickAway are created once.
        if (firstRender)
        {

            // Initialize titlebar functions in JS
            await JSRuntime.InvokeVoidAsync("initializeWindowControls");
            // Setup the click away function in JS
            await JSRuntime.InvokeVoidAsync("bindClickAway", "titlebar-menu-button", DotNetObjectReference.Create(this), nameof(HideMainMenu));
        }
    }

    #endregion

    #region Static Logic Methods

    /// <summary>
    /// The logoff steps run inside the fade-out callback. When config requires remote auth for
    /// dashboard access at the current URI, forceLoad true makes the browser fully reload
    /// "/dashboard?disableSso=true". Otherwise the page fades back in, and a null LoginConfig value
    /// counts as not required.
    /// </summary>
    private async Task HandleLogoffAsync()
    {
        Logger.LogInformation("User initiated logout received");
        await JSRuntime.FadeOutAsync(async () =>
        {
            // Logoff our user
            await PersistentAuthenticationStateProvider.ClearAuthenticationTicketAsync();
            // If we don't require remote authentication access, then show the fade back in
            if (LoginConfig.CurrentValue?.IsRemoteAuthRequired(ActionRequiringRemoteAuth.DashboardAccess, NavigationManager.Uri) is true)
            {
                NavigationManager.NavigateTo("/dashboard?disableSso=true", true);
            }
            else
            {
                await JSRuntime.FadeInAsync();
            }
        });
    }

    /// <summary>
    /// Paired with the subscription in OnInitializedAsync, so the provider no longer calls into a
    /// disposed component.
    /// </summary>
    public void Dispose()
    {
#pragma warning disable CS8305 // Type is for evaluation purposes only and is subject to change or removal in future updates.
        PersistentAuthenticationStateProvider.AuthenticationStateChanged -= AuthStateChanged;
#pragma warning restore CS8305 // Type is for evaluation purposes only and is subject to change or removal in future updates.
    }

    /// <summary>
    /// Starts from a localized placeholder in brackets, for example "[Unknown]", and replaces it
    /// only when the provider returns a non-null result; a null result leaves the placeholder as
    /// the displayed name.
    /// </summary>
    private async Task<string> GetUsernameAsync()
    {
        var username = $"[{L["Unknown"]}]";

        // If the given authentication type goes through SSO, then this kind of call is not allowed, as it requires GUI to perform
        // Want this to get the local remote, but not hit the remoteAuth.userinfo endpoint
        if (await LoginIdProvider.GetLoginIdResultAsync(ActionRequiringRemoteAuth.None, false) is { } localResult)
        {
            username = localResult.LoginId;
        }

        return username;
    }

    private async Task HandleAboutDialogAsync()
    {
        // Relies on _aboutDialog having been captured by a prior render.
        await JSRuntime.DisplayModalDialogAsync(_aboutDialog.DialogId);
    }

    private async Task OnAboutDialogOptionChosenAsync(ConfirmationDialogEventArgs e)
    {
        // Every option the dialog reports closes it; the event arguments are not inspected.
        await JSRuntime.CloseModalDialogAsync(_aboutDialog.DialogId);
    }
    #pragma warning restore 1591
    #endregion
}
