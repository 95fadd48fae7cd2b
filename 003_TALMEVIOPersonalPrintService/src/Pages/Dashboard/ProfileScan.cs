/*
 * Renders the secure-scan preferences section of the profile dashboard and saves edits to the
 * default scan folder. The component reads its state through Prefs, which is the Scan member of
 * the Profile parameter, so nothing below the heading renders until the parent supplies a profile
 * with scan data. When the folder input changes, DefaultFolderChangedAsync writes the new text
 * into that shared object and SaveAsync sends it to the preferences service behind a loading
 * indicator. GetDriverSteps separately supplies a guided-tour step that finds the folder section
 * by its element id.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Models.User;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using TALMEVIO.Gateway.API.Models.UserProfile;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public class ProfileScan : ComponentBase
{
    /// <summary>
    /// Each builder call takes a sequence number that the renderer uses to match output between
    /// renders, so every number must stay tied to its place in this method; new markup needs new
    /// unique numbers rather than a renumbering in execution order.
    /// </summary>
    protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "id", "profile-section-secure-scan");
        __builder.AddAttribute(2, "class", "d-flex flex-column h-100");

        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "d-flex flex-row feature-header");
        __builder.OpenElement(5, "h1");
        __builder.AddContent(6, ((global::Microsoft.Extensions.Localization.IStringLocalizer)L)["Secure Scan Preferences"]);
        __builder.CloseElement();
        __builder.CloseElement();

        // While Prefs is null, only the heading is drawn, for example before the parent passes a
        // profile or when that profile has no scan section.
        if (IsInitialized)
        {
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "d-flex flex-column feature-section");

            // Default Folder
            __builder.OpenElement(9, "div");
            // GetDriverSteps targets this id with "#profile-scan-default-folder", so renaming one
            // without the other leaves the tour step without an element to attach to.
            __builder.AddAttribute(10, "id", "profile-scan-default-folder");

            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "d-flex flex-row");
            __builder.OpenElement(13, "label");
            __builder.AddAttribute(14, "class", "font-weight-bold");
            __builder.AddAttribute(15, "for", "default-folder");
            __builder.AddAttribute(16, "id", "scan-folder");
            __builder.AddAttribute(17, "title", ((global::Microsoft.Extensions.Localization.IStringLocalizer)L)["Controls the default location where your scans will be saved."]);
            __builder.AddContent(18, ((global::Microsoft.Extensions.Localization.IStringLocalizer)L)["Default Folder"]);
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.AddMarkupContent(19, "\n                ");
            __builder.OpenElement(20, "div");
            __builder.AddAttribute(21, "class", "d-flex flex-row w-100");
            __builder.OpenElement(22, "input");
            __builder.AddAttribute(23, "type", "text");
            __builder.AddAttribute(24, "value", Prefs.DefaultFolder);
            __builder.AddAttribute(25, "class", "form-control w-100");
            // A change event fires when the browser commits the edit (on blur or Enter), not on
            // each keystroke, so each committed edit causes one save.
            __builder.AddAttribute(26, "onchange", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.ChangeEventArgs>(this, DefaultFolderChangedAsync));
            __builder.CloseElement();
            __builder.CloseElement();

            __builder.CloseElement(); // id = "profile-scan-default-folder"

            __builder.CloseElement(); // class="d-flex flex-column feature-section"
        }

        __builder.CloseElement(); // id="profile-section-secure-scan"
    }
#pragma warning restore 1998
    [Inject]
    private ILogger<ProfileScan> Logger { get; set; } = default!;

    [Inject]
    private IStringLocalizer<Localization> L { get; set; } = default!;

    [Inject]
    private IJSRuntime JSRuntime { get; set; } = default!;

    [Parameter]
    public UserProfileData Profile { get; set; } = default!;

    [Inject]
    private IPreferencesService PreferencesService { get; set; } = default!;
    
    // As the UserProfileData is updated this will auto-populate
    // this.Profile.Profile.Scan == this.Prefs always
    public UserScanProfile? Prefs => Profile?.Profile.Scan;

    /// <summary>
    /// Gates the form body; it follows Prefs on every render, so a profile that arrives later makes
    /// the form appear without extra state.
    /// </summary>
    private bool IsInitialized => Prefs != null;

    /// <summary>
    /// Stores whatever the service returns into Profile.Profile.Scan, so afterwards Prefs points at
    /// the returned object rather than the one that was edited. A failure is logged and shown in an
    /// error dialog but not rethrown, which leaves the locally edited value in place; the finally
    /// block closes the loading indicator on success and on failure.
    /// </summary>
    private async Task SaveAsync()
    {
        await JSRuntime.DisplayLoadingAsync();
        try
        {
            Logger.LogDebug("Saving scan preferences...");
            var newProfile = Profile.Profile;
            var newPrefs = await PreferencesService.SetScanPreferencesAsync(Prefs!);
            newProfile.Scan = newPrefs;
            Logger.LogDebug("Scan preferences saved.");
        }
        catch (Exception e)
        {
            Logger.LogError(e, "Failed to save scan preferences");
            await JSRuntime.DisplayErrorAsync("Preferences Error", "Failed to save preferences to the server.", e);
        }
        finally
        {
            await JSRuntime.CloseLoadingAsync();
        }
    }

    private async Task DefaultFolderChangedAsync(ChangeEventArgs e)
    {
        // A null e.Value makes DefaultFolder null. The value goes straight into the shared profile
        // object before saving, so the input keeps showing it even if the save then fails.
        Prefs!.DefaultFolder = e.Value?.ToString();
        await SaveAsync();
    }

    /// <summary>
    /// Re-rendering makes every L[...] lookup run again under the current culture.
    /// </summary>
    public void LanguageChanged()
    {
        StateHasChanged();
    }
    /// <summary>
    /// Static, so the localizer is passed in rather than injected; the single step's element
    /// selector must match the id given to the folder section in the render output.
    /// </summary>
    public static List<DriverStep> GetDriverSteps(IStringLocalizer<Localization> L)
    {
        var driverSteps = new List<DriverStep>
        {
            new()
            {
                element = "#profile-scan-default-folder",
                popover = new()
                {
                    title = L["Default Folder"],
                    description = L["Enter a custom folder here to be the default scan location."],
                }
            },
        };
        return driverSteps;
    }
#pragma warning restore 1591
}
