/*
 * Code-behind for the page that lists a user's app integration settings and lets the user register
 * with, edit or revoke an integration. The list arrives as a parameter, and
 * RefreshAppIntegrationsAsync reloads it from IAppIntegrationsSource. Register, edit and revoke
 * each open a modal dialog through JS interop. Each dialog's option-chosen handler then updates or
 * deletes the registration, clears the dialog's data and closes the dialog. Update and delete
 * clear _errorMessage before they start and always end with a refresh. The refresh re-renders the
 * page and re-sends the guided-tour steps from GetDriverSteps.
 */
using TALMEVIO.PersonalPrint.Service.Shared;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using TALMEVIO.Gateway.API.Models.AppIntegrations;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.AppIntegrations;

public partial class ProfileAppIntegrations
{
    // Implement inject properties

    [Inject]
    private ILogger<ProfileAppIntegrations> _logger { get; set; }

    /// <summary>
    /// Localizes dialog titles and tour text.
    /// </summary>
    [Inject]
    private IStringLocalizer<Localization> L { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private ILoginIdProvider _loginIdProvider { get; set; }

    [Inject]
    private ISystemServiceIpc _systemServiceIpc { get; set; }

    [Inject]
    private IAppIntegrationsSource _appIntegrationSource { get; set; }



    //
    // Component properties
    //

    [Parameter]
    public List<AppIntegrationUserSettings> IntegrationSettings { get; set; }



    //
    // Component state
    //

    private bool _isLoading = true;

    // Error handling
    private string _errorMessage = null;


    // Dialog handling
    private AppRegistrationDialog _appRegistrationDialog = null;


    // Dialog handling
    private EditRegistrationDialog _editRegistrationDialog = null;


    // Deregistration dialog data
    private List<ConfirmationDialogOption> _revokeRegistrationDialogOptions = [
        new ConfirmationDialogOption { ButtonType = ConfirmationButtonType.Ok,
                                       ButtonLabel = "Revoke",
                                       ButtonColor = ConfirmationButtonColor.Danger },
        new ConfirmationDialogOption { ButtonType = ConfirmationButtonType.Cancel }
    ];
    /// <summary>
    /// Null until it is assigned. The revoke handlers set its Data and title, so it must be
    /// assigned before they run. The other two dialog fields follow the same rule.
    /// </summary>
    private ConfirmationModalDialog _revokeRegistrationDialog = null;
    /// <summary>
    /// The revoke dialog is shown and closed by this fixed id, while the other two dialogs supply
    /// their own DialogId.
    /// </summary>
    private const string _revokeRegistrationDialogId = "revoke-registration-dialog";



    //
    // Component lifecycle
    //

    protected override void OnInitialized()
    {
        // The list comes in as a parameter, so there is nothing to load at start-up, and the
        // loading state is turned off at once.
        _isLoading = false;
    }


    protected override void OnParametersSet()
    {
        if (IntegrationSettings == null)
        {
            _errorMessage = "Failed to load app integration settings";
        }
    }



    //
    // Event handlers
    //

    private async Task RefreshAppIntegrationsAsync()
    {
        // Empties the list and sets the loading flag, then renders before the await, so the user
        // sees the loading state while the fetch runs.
        IntegrationSettings = [];
        _isLoading = true;
        StateHasChanged();

        IEnumerable<AppIntegrationUserSettings> settings =
            await _appIntegrationSource.GetAppIntegrationUserSettingsAsync();
        // A null result from the source leaves IntegrationSettings null, and the page then shows
        // the load error.
        IntegrationSettings = settings?.ToList();
        if (IntegrationSettings == null)
        {
            _errorMessage = "Failed to load app integration settings";
        }

        _isLoading = false;
        StateHasChanged();
        // Re-sends the tour steps after the list has been rendered again.
        await DriverHelper.UpdateDriverStepsAsync(JSRuntime, GetDriverSteps(L));
    }


    private async Task OnRegisterAsync(AppIntegrationUserSettings settings)
    {
        // The dialog has to receive the settings before it is shown, because it displays them.
        _appRegistrationDialog.SetAppIntegrationUserSettings(settings);
        await JSRuntime.DisplayModalDialogAsync(_appRegistrationDialog.DialogId);
    }

    private async Task OnAppRegistrationDialogOptionChosenAsync(ConfirmationDialogEventArgs e)
    {
        // Ok with data means a registration happened, so the list is reloaded. Cancel, or Ok
        // without data, only closes the dialog.
        if (e.Option == ConfirmationButtonType.Ok &&
            e.Data != null)
        {
            // User registered
            await RefreshAppIntegrationsAsync();
        }
        // Clears the dialog's settings on every outcome, so stale data does not carry over to the
        // next time it opens.
        _appRegistrationDialog.SetAppIntegrationUserSettings(null);
        await JSRuntime.CloseModalDialogAsync(_appRegistrationDialog.DialogId);
    }


    private async Task OnEditAsync(AppIntegrationUserSettings settings)
    {
        _editRegistrationDialog.SetAppIntegrationUserSettings(settings);
        await JSRuntime.DisplayModalDialogAsync(_editRegistrationDialog.DialogId);
    }

    private async Task OnEditRegistrationDialogOptionChosenAsync(ConfirmationDialogEventArgs e)
    {
        if (e.Option == ConfirmationButtonType.Ok)
        {
            // On Ok, null data means the user revoked the registration, and the settings still
            // held by the dialog are deleted. Non-null data is the updated settings. The dialog is
            // cleared only afterwards, because the revoke path reads
            // _editRegistrationDialog.Settings.
            if (e.Data == null)
            {
                // Registration is revoked
                await DeleteSettingsAsync(_editRegistrationDialog.Settings);
            }
            else
            {
                // Registration updated
                await UpdateSettingsAsync(e.Data as AppIntegrationUserSettings);
            }
        }
        _editRegistrationDialog.SetAppIntegrationUserSettings(null);
        await JSRuntime.CloseModalDialogAsync(_editRegistrationDialog.DialogId);
    }


    private async Task OnRevokeAsync(AppIntegrationUserSettings settings)
    {
        // Stores the settings on the dialog, so they come back as e.Data in the option-chosen
        // handler. The title uses settings.App.AppName, so App must not be null.
        _revokeRegistrationDialog.Data = settings;
        _revokeRegistrationDialog.SetTitle(string.Format(L["Revoke registration with {0}"], settings.App.AppName));
        await JSRuntime.DisplayModalDialogAsync(_revokeRegistrationDialogId);
    }


    private async Task OnRevokeRegistrationDialogOptionChosenAsync(ConfirmationDialogEventArgs e)
    {
        if (e.Option == ConfirmationButtonType.Ok)
        {
            await DeleteSettingsAsync(e.Data as AppIntegrationUserSettings);
        }
        // Clears the stored settings whether the user confirmed or cancelled.
        _revokeRegistrationDialog.Data = null;
        await JSRuntime.CloseModalDialogAsync(_revokeRegistrationDialogId);
    }



    //
    // Helpers
    //

    private async Task UpdateSettingsAsync(AppIntegrationUserSettings settings)
    {
        // Clearing the message first means only this attempt's failure is shown. A null result
        // from the source counts as failure, and the list is refreshed either way.
        _errorMessage = null;
        AppIntegrationUser user = await _appIntegrationSource.UpdateAppIntegrationUserAsync(settings.User);
        if (user == null)
        {
            _errorMessage = "Failed to update user's registration";
        }
        await RefreshAppIntegrationsAsync();
    }

    private async Task DeleteSettingsAsync(AppIntegrationUserSettings settings)
    {
        _errorMessage = null;
        // Deletes by the AppId of the user's registration. A null result sets the revoke error,
        // and the list is still reloaded.
        AppIntegrationUser user = await _appIntegrationSource.DeleteAppIntegrationUserAsync(settings.User.AppId);
        if (user == null)
        {
            _errorMessage = "Failed to revoke user's registration";
        }

        await RefreshAppIntegrationsAsync();
    }

    /// <summary>
    /// Builds the two guided-tour steps, which point at the elements with ids
    /// app-integrations-refresh and app-integrations-list, with localized popover text placed to
    /// the left. The method is static and takes the localizer as an argument, so it needs no
    /// component instance.
    /// </summary>
    public static List<DriverStep> GetDriverSteps(IStringLocalizer<Localization> L)
    {
        List<DriverStep> driverSteps =
        [
            new DriverStep
                    {
                        element = $"#app-integrations-refresh",
                        popover = new DriverPopover
                        {
                            title = L["Refresh list of app integrations"],
                            description = L["Fetches all supported app integrations."],
                            position = "left"
                        }
                    },
            new DriverStep
                    {
                        element = $"#app-integrations-list",
                        popover = new DriverPopover
                        {
                            title = L["App Integrations"],
                            description = L["Shows supported app integrations that you can register with."],
                            position = "left"
                        }
                    },
        ];
        return driverSteps;
    }
}
