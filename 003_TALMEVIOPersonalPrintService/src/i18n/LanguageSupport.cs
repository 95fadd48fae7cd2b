using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Models.User;

namespace TALMEVIO.PersonalPrint.Service.i18n
{
    /// <summary>
    /// Before sign-in every UI language is offered; after sign-in, the full list only when the
    /// user's profile allows any language, otherwise the original languages.
    /// </summary>
    public class LanguageSupport : ILanguageSupport
    {
        public Task<IEnumerable<Language>> GetSupportedLanguagesBeforeLoginAsync()
        {
            return Task.FromResult<IEnumerable<Language>>(SupportedLanguages.Languages);
        }

        public Task<IEnumerable<Language>> GetSupportedLanguagesAfterLoginAsync(UserProfileData profile)
        {
            return Task.FromResult<IEnumerable<Language>>(profile?.IsAnyLangAllowed == true
                ? SupportedLanguages.Languages
                : SupportedLanguages.OriginalLanguages);
        }
    }
}
