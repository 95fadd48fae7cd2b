using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.i18n;
using TALMEVIO.PersonalPrint.Service.Models.User;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// The option elements of a language select. Without a profile the languages offered before
/// sign-in are listed, with one the languages the profile allows.
/// </summary>
public class LanguageSelectOptions : ComponentBase
{
    [Inject] private ILanguageSupport LanguageSupport { get; set; } = default!;

    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// The signed-in user's profile, or null before sign-in
    /// </summary>
    [Parameter] public UserProfileData? Profile { get; set; }

    /// <summary>
    /// The language value currently selected
    /// </summary>
    [Parameter] public string SelectedValue { get; set; } = default!;

    private List<Language> _languages = new();


    /// <summary>
    /// Reloaded on every parameter update, so a changed profile changes the list.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        var languages = Profile is null
            ? await LanguageSupport.GetSupportedLanguagesBeforeLoginAsync()
            : await LanguageSupport.GetSupportedLanguagesAfterLoginAsync(Profile);
        _languages = languages?.ToList() ?? new();
    }

    /// <summary>
    /// The language names are localization keys, so an untranslated name shows in English.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        foreach (var language in _languages)
        {
            __builder.OpenComponent<SelectOption>(0);
            __builder.AddComponentParameter(1, nameof(SelectOption.Value), language.Value);
            __builder.AddComponentParameter(2, nameof(SelectOption.Text), L[language.Text].Value);
            __builder.AddComponentParameter(3, nameof(SelectOption.SelectedValue), SelectedValue);
            __builder.CloseComponent();
        }
    }
}
