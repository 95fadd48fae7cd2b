#nullable disable
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.i18n;
using TALMEVIO.PersonalPrint.Service.Models.User;
using TALMEVIO.PersonalPrint.Service.Services.UI;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public partial class ProfileGeneral
{
    /// <summary>
    /// Retrieves a list of driver steps for a product tour.
    /// </summary>
    /// <param name="L">The localizer used for localizing the text.</param>
    /// <returns>A list of driver steps.</returns>
    public static List<DriverStep> GetDriverSteps(IStringLocalizer<Localization> L)
    {
        // The steps are listed in the order the controls appear on the page.
        List<DriverStep> steps =
        [
            new DriverStep
            {
                // Each element selector must match an id in the markup (language, date-format,
                // date-delimiter); renaming an id there leaves its tour step with no target.
                element = "#language",
                popover = new DriverPopover
                {
                    title = L["UI Language"],
                    description = L["Override your OS language here"]
                }
            },
            new DriverStep
            {
                element = "#date-format",
                popover = new DriverPopover
                {
                    title = L["Date Format"],
                    description = L["Change how dates are displayed"]
                }
            },
            new DriverStep
            {
                element = "#date-delimiter",
                popover = new DriverPopover
                {
                    title = L["Date Delimiter"],
                    description = L["Change the delimiter for dates"]
                }
            }
        ];

        return steps;
    }

    /// <summary>
    /// Gets the general preferences from the profile.
    /// </summary>
    private Gateway.API.Models.UserProfile.UserGeneralProfile Prefs => Profile?.Profile.General;

    /// <summary>
    /// Gets a value indicating whether the profile is initialized.
    /// </summary>
    private bool IsInitialized => Prefs != null;

    /// <summary>
    /// Gets or sets the user profile data.
    /// </summary>
    [Parameter]
    public UserProfileData Profile { get; set; }

    /// <summary>
    /// Gets or sets the callback to be invoked when the language is changed.
    /// </summary>
    [Parameter]
    public EventCallback OnLanguageChanged { get; set; }

    /// <summary>
    /// Gets or sets the language support interface.
    /// </summary>
    [Inject]
    private ILanguageSupport LanguageSupport { get; set; } = null!;

    /// <summary>
    /// Gets or sets the notifier service.
    /// </summary>
    [Inject]
    private NotifierService NotifierService { get; set; } = null!;

    /// <summary>
    /// Gets or sets the navigation manager.
    /// </summary>
    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Gets or sets the string localizer.
    /// </summary>
    [Inject]
    private IStringLocalizer<Localization> L { get; set; } = null!;

    /// <summary>
    /// Gets or sets the JavaScript runtime.
    /// </summary>
    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;
    
    [Inject]
    private Areas.User.Services.UI.IUserCultureProvider UserCultureProvider { get; set; } = null!;

    [Inject]
    private Areas.User.Services.Director.IPreferencesService PreferencesService { get; set; } = null!;


    private List<Language> _languages = [];

    /// <summary>
    /// Called when the component parameters are set.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        // An empty UserProfileData stands in when no profile parameter has been set yet, so the
        // lookup always gets a non-null argument. This runs again on every parameter update.
        var languages = await LanguageSupport.GetSupportedLanguagesAfterLoginAsync(Profile ?? new UserProfileData());
        _languages = languages.ToList();
    }

    /// <summary>
    /// Called when the language is changed.
    /// </summary>
    private async Task LanguageChangedAsync(ChangeEventArgs e)
    {
        // Update the culture
        Prefs.Language = e.Value!.ToString()!;
        
        // "Automatic" is stored in the profile as is, but the culture provider receives an empty
        // string for it. The html lang attribute is then read back from the provider, so it
        // carries the resolved culture rather than the stored value.
        await UserCultureProvider.SetUserCultureAsync(Prefs.Language == "Automatic" ? "" : Prefs.Language);
        await JSRuntime.InvokeVoidAsync("setHtmlLang", (await UserCultureProvider.GetUserCultureAsync()).Name);

        
        // Inform that we changed the language
        await OnLanguageChanged.InvokeAsync();
    
        // Save the change
        await SaveAsync();

        // Notify the whole app that the language has changed
        NotifierService.Language = Prefs.Language;
    }

    /// <summary>
    /// Called when the date format is changed.
    /// </summary>
    private async Task DateFormatChangedAsync(ChangeEventArgs e)
    {
        // The value is the option's Value, one of SupportedDateFormats.Formats. Only the chosen
        // key is stored; the option text is built from the current delimiter on each render.
        Prefs.DateFormat = e.Value!.ToString()!;
        await SaveAsync();
    }

    /// <summary>
    /// Called when the date delimiter is changed.
    /// </summary>
    private async Task DateDelimiterChangedAsync(ChangeEventArgs e)
    {
        // Changing the delimiter also changes the date format option texts on the next render,
        // because each is built with Prefs.DateDelimiter.
        Prefs.DateDelimiter = e.Value!.ToString()!;
        await SaveAsync();
    }

    /// <summary>
    /// Saves the profile.
    /// </summary>
    private async Task SaveAsync()
    {
        // Handlers assign to Prefs before calling this, so it only returns early if the profile
        // arrives without general preferences. The markup renders no selects in that case, so no
        // change event can reach here.
        if (Prefs is null)
        {
            return;
        }
        
        // Services that use `UserCultureProvider` need to wait for the updated culture
        await PreferencesService.SetGeneralPreferencesAsync(Prefs);
    }
}
