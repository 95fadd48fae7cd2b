/*
 * Backs a Blazor dashboard section where a user chooses whether delegates may release their print
 * jobs, sets how long new delegates last, and manages the delegate list. Every change edits the
 * shared Profile.Profile object in place, sends it through the delegate service while a loading
 * overlay is shown, then re-renders. OnInitialized must run before any handler: it makes sure the
 * delegate list is not null, sets the expiration limits and builds the mode buttons from Prefs.
 * The per-delegate expiration actions change the entry first and put the old expiration back if
 * the save throws.
 */
using TALMEVIO.Extensions;
using TALMEVIO.Gateway.API.Models.Limits;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Shared;
using TALMEVIO.Util;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public partial class ProfileDelegates : ComponentBase
{
    private const int DelegateCountMax = 5;
    private AddDelegatePrompt _addDelegateDialog = null!;

    [Parameter] public required Models.User.UserProfileData Profile { get; set; }
    
    /// <summary>
    /// The null-forgiving operator only silences the compiler: when Profile.Profile.Delegate is
    /// null this returns null, and any member access on it, such as in UpdateModeOptions, throws
    /// NullReferenceException.
    /// </summary>
    private UserDelegateProfile     Prefs       => Profile.Profile.Delegate!;
    private ICollection<UserDelegateEntry>? DelegateList => Profile.Profile.Delegates;
    [Inject] private TimeProvider TimeProvider { get; set; } = null!;
    [Inject] private IStringLocalizer<Localization> L { get; set; } = null!;
    [Inject] private ILogger<ProfileDelegates> Logger { get; set; } = null!;
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] private ILoginIdProvider LoginId { get; set; } = null!;
    [Inject] private IPullPrintDelegateService DelegateService { get; set; } = null!;
    /// <summary>
    /// Set in OnInitialized and not changed afterwards.
    /// </summary>
    private IntegerValueLimits      _expirationValueLimits = null!;
    private string                  ExpirationDurationError { get; set; } = string.Empty; 
    

    /// <summary>
    /// True only when both the preference object and the delegate collection exist. SortDelegates
    /// replaces a null collection with an empty list, so after OnInitialized this rests on Prefs
    /// alone.
    /// </summary>
    private bool IsInitialized => Prefs is not null && DelegateList is not null;


    private PullPrintDelegateModeInfo[] ModeOptions { get; set; } = null!;

    /// <summary>
    /// Holds the label, help text and button CSS for one delegation mode, worked out once against
    /// the mode that is currently selected. A new set is built whenever the selection changes.
    /// </summary>
    private class PullPrintDelegateModeInfo
    {
        public PullPrintDelegateModeInfo(UserDelegateMode myMode, UserDelegateMode selectedMode)
        {
            Mode       = myMode;
            IsSelected = myMode == selectedMode;

            switch (Mode)
            {
                case UserDelegateMode.Always:
                    Text        = "Yes";
                    Help        = "Your configured delegates will be able to release any print job you submit.";
                    ButtonClass = "btn-outline-primary";
                    break;
                case UserDelegateMode.PromptEachJob:
                    Text        = "Ask Me Each Time";
                    Help        = "You will be prompted each time you print to determine which delegates will be able to release that specific print job.";
                    ButtonClass = "btn-outline-primary";
                    break;
                case UserDelegateMode.Never:
                    Text        = "No";
                    Help        = "Your configured delegates will not be able release print jobs you submit.";
                    ButtonClass = "btn-outline-secondary";
                    break;
            }

            // The selected mode gets the extra "active" class. For example, Never while Never is
            // selected yields "btn-outline-secondary active".
            if (IsSelected)
            {
                ButtonClass = ButtonClass + " active";
            }
        }

        public UserDelegateMode Mode { get;  }

        public string Text { get;  }

        public string Help { get; }

        public string ButtonClass { get; }

        public bool IsSelected { get; }
    }


    protected override void OnInitialized()
    {
        SortDelegates();
        // A duration between 1 and 100 units, defaulting to 7. The unit comes from
        // Prefs.ExpirationDurationType.
        _expirationValueLimits = new IntegerValueLimits
        {
            IsEditable   = true,
            MinValue     = 1,
            MaxValue     = 100,
            DefaultValue = 7
        };

        UpdateModeOptions();
    }

    /// <summary>
    /// A null collection becomes an empty list, so no sort is needed. Otherwise the entries are
    /// copied into a new list and ordered by DisplayName with culture-sensitive string.Compare,
    /// which puts a null name first.
    /// </summary>
    private void SortDelegates()
    {
        if (Profile.Profile.Delegates == null)
        {
            Profile.Profile.Delegates = new List<UserDelegateEntry>();
            return;
        }

        var sorted = Profile.Profile.Delegates.ToList();
        sorted.Sort((x, y) => string.Compare(x.DisplayName, y.DisplayName));
        Profile.Profile.Delegates = sorted;
    }

    /// <summary>
    /// On failure the error is shown and the previous list stays in place unsorted by this call.
    /// The overlay is closed in every case.
    /// </summary>
    private async Task RefreshDelegateListAsync()
    {
        try
        {
            await JSRuntime.DisplayLoadingAsync();
            // Replaces the whole collection with the server's copy, so any local edits to entries
            // are discarded.
            Profile.Profile.Delegates = (await DelegateService.GetDelegatesAsync()).ToList();
            SortDelegates();
        }
        catch (Exception ex)
        {
            await JSRuntime.DisplayErrorAsync("Delegates Error", "Failed to load delegate preferences from the server.", ex);
        }
        finally
        {
            await JSRuntime.CloseLoadingAsync();
        }
    }

    private void UpdateModeOptions()
    {
        ModeOptions =
        [
            new PullPrintDelegateModeInfo(UserDelegateMode.Always, Prefs.DelegateMode),
            new PullPrintDelegateModeInfo(UserDelegateMode.PromptEachJob, Prefs.DelegateMode),
            new PullPrintDelegateModeInfo(UserDelegateMode.Never, Prefs.DelegateMode)
        ];
    }

    /// <summary>
    /// UpdateModeOptions runs after the save because SavePrefsAsync replaces
    /// Profile.Profile.Delegate with the server's returned object, and the buttons should reflect
    /// that. If the save fails, the locally set mode stays on Prefs.
    /// </summary>
    private async Task SetDelegateModeAsync(UserDelegateMode mode)
    {
        Prefs.DelegateMode = mode;
        await SavePrefsAsync();
        UpdateModeOptions();
        StateHasChanged();
    }

    /// <summary>
    /// The list is reloaded whether or not the delete succeeded, so the display follows the server.
    /// The reload opens its own overlay only after this method's finally has closed the first one.
    /// </summary>
    private async Task DeleteAsync(UserDelegateEntry d)
    {
        try
        {
            await JSRuntime.DisplayLoadingAsync();
            Logger.LogDebug("Deleting delegate");
            await DelegateService.DeleteDelegateAsync(d);
            Logger.LogDebug("Delegate deleted");
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to delete delegate");
            await JSRuntime.DisplayErrorAsync(L["Preferences Error"], L["Failed to save preferences to the server."], ex);
        }
        finally
        {
            await JSRuntime.CloseLoadingAsync();
        }
        
        await RefreshDelegateListAsync();
    }

    private async Task SavePrefsAsync()
    {
        try
        {
            await JSRuntime.DisplayLoadingAsync();
            Logger.LogDebug("Saving delegate preferences");
            // On success the server's returned preferences replace the local object. On failure
            // nothing is rolled back: the values the caller already set stay on Prefs.
            Profile.Profile.Delegate = await DelegateService.SetPullPrintPreferencesAsync(Prefs);
            Logger.LogDebug("Delegate preferences saved");
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to save delegate preferences");
            await JSRuntime.DisplayErrorAsync(L["Preferences Error"], L["Failed to save preferences to the server."], ex);
        }
        finally
        {
            await JSRuntime.CloseLoadingAsync();
        }
    }

    private async Task OnAddClickedAsync()
    {
        await JSRuntime.DisplayModalDialogAsync(_addDelegateDialog.DialogId);
        // The dialog is opened first and then reset with a new collection of the current entries,
        // so it cannot add to or remove from the displayed list.
        await _addDelegateDialog.ResetAsync([.. DelegateList], Prefs);
    }

    private async Task OnDelegateAddedAsync()
    {
        await JSRuntime.CloseModalDialogAsync(_addDelegateDialog.DialogId);
        await RefreshDelegateListAsync();
    }

    private async Task OnDelegateAddCanceledAsync()
    {
        await JSRuntime.CloseModalDialogAsync(_addDelegateDialog.DialogId);
    }

    private async Task ExpirationDurationTypeChangedAsync(ChangeEventArgs e)
    {
        // A value that does not parse as a duration type is ignored, and nothing is saved.
        if (Enum.TryParse(e.Value.ToString(), out UserDelegateExpirationDurationType value))
        {
            Prefs.ExpirationDurationType = value;
            await SavePrefsAsync();
            StateHasChanged();
        }
    }

    private async Task ExpirationDurationChangedAsync(int duration)
    {
        Prefs.ExpirationDuration = duration;
        // Clearing the error and rendering before the save removes the stale validation message
        // while the request runs. The second render shows the preferences as returned by the
        // server.
        ExpirationDurationError = string.Empty;
        StateHasChanged();
        await SavePrefsAsync();
        StateHasChanged();
    }

    private void ExpirationDurationErrorChanged(string error)
    {
        // Only records the validation message and shows it. Prefs is not changed and nothing is
        // saved.
        Logger.WithProperty("errorMessage", error).LogDebug("Expiration duration validation error");
        ExpirationDurationError = error;
        StateHasChanged();
    }

    private async Task SetDelegateExpirationAsync(UserDelegateExpirationMode mode)
    {
        Prefs.ExpirationMode = mode;
        await SavePrefsAsync();
        StateHasChanged();
    }

    /// <summary>
    /// An out-of-range index returns without change. Time is added to whichever is later, now or
    /// the current expiration. With Week and duration 2, an expiration three days away moves 14
    /// days past it, while one that passed yesterday becomes now plus 14 days.
    /// </summary>
    private async Task AddMoreTimeAsync(int delegateIndex)
    {
        if (DelegateList!.Count <= delegateIndex) return;

        var  userDelegate = DelegateList!.ElementAt(delegateIndex);
        var  newExpiration = TimeProvider.GetUtcNow();

        if (userDelegate.Expiration != null && userDelegate.Expiration.Value > newExpiration)
            newExpiration = userDelegate.Expiration.Value;
        
        // An unknown duration type throws here, before the entry is touched. AddMonths clamps to
        // the end of the month, so 31 January plus one month lands on the last day of February.
        newExpiration = Prefs.ExpirationDurationType switch
        {
            UserDelegateExpirationDurationType.Day => newExpiration.AddDays(Prefs.ExpirationDuration),
            UserDelegateExpirationDurationType.Week => newExpiration.AddDays(Prefs.ExpirationDuration * 7),
            UserDelegateExpirationDurationType.Month => newExpiration.AddMonths(Prefs.ExpirationDuration),
            _ => throw new ArgumentOutOfRangeException()
        };

        var previousExpiration = userDelegate.Expiration;
        userDelegate.Expiration = newExpiration;

        try
        {
            // The existing entry is sent back through AddDelegateAsync to store its new
            // expiration. No loading overlay is shown for this call.
            await DelegateService.AddDelegateAsync(userDelegate);
        }
        catch (Exception ex)
        {
            userDelegate.Expiration = previousExpiration;
            Logger.LogError(ex, "Failed to save delegate expiration");
            await JSRuntime.DisplayErrorAsync(L["Preferences Error"], L["Failed to save preferences to the server."], ex);
        }

        StateHasChanged();
    }

    private async Task ChangeToDoNotExpireAsync(int delegateIndex)
    {
        if (DelegateList!.Count <= delegateIndex) return;

        var  userDelegate      = DelegateList!.ElementAt(delegateIndex);
        var previousExpiration = userDelegate.Expiration;
        // A null expiration means the delegate never expires, and the previous value is kept so a
        // failed save can restore it.
        userDelegate.Expiration = null;

        try
        {
            await DelegateService.AddDelegateAsync(userDelegate);
        }
        catch (Exception ex)
        {
            userDelegate.Expiration = previousExpiration;
            Logger.LogError(ex, "Failed to save delegate expiration");
            await JSRuntime.DisplayErrorAsync(L["Preferences Error"], L["Failed to save preferences to the server."], ex);
        }

        StateHasChanged();
    }

    /// <summary>
    /// Re-renders so the localized strings in the markup are looked up again.
    /// </summary>
    public void LanguageChanged()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Static, so a guided tour can build the steps without a component instance, with the
    /// localizer passed in. Each selector must match an element id in the markup, or that step has
    /// nothing to point at.
    /// </summary>
    public static List<DriverStep> GetDriverSteps(IStringLocalizer<Localization> L)
    {
        var steps = new List<DriverStep>
        {
            new()
            {
                element = "#profile-delegates-enable",
                popover =
                    new DriverPopover
                    {
                        title       = L["Delegate print jobs"],
                        description = L["Turn print delegation on or off here."]
                    }
            },
            new()
            {
                element = "#profile-delegates-expiration",
                popover =
                    new DriverPopover
                    {
                        title       = L["Default Delegate Expiration"],
                        description = L["Controls whether newly created delegates expire after a period of time or not."]
                    }
            },
            new()
            {
                element = "#profile-delegates-list",
                popover =
                    new DriverPopover
                    {
                        title       = L["Add/Remove a Delegate"],
                        description = L["You can pre-define your delegates here, or remove them when you no longer need them."]
                    }
            }
        };

        return steps;
    }

    public string Localize(string value)
    {
        var localized = L[value];
        // When the resource is missing, the key itself is returned so the text still shows.
        return localized.ResourceNotFound ? value : localized.Value;
    }
}
