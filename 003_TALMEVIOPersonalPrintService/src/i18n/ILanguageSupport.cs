/*
 * Supplies lists of supported Language values in two stages: before login with no input, and after
 * login from the user's profile data.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Areas.User;
using TALMEVIO.PersonalPrint.Service.Models.User;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using TALMEVIO.PersonalPrint.Service.Services.Validators;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.i18n
{
    public interface ILanguageSupport
    {
        Task<IEnumerable<Language>> GetSupportedLanguagesBeforeLoginAsync();
        /// <summary>
        /// Because a UserProfileData is required here, this call fits only once a profile is
        /// available.
        /// </summary>
        Task<IEnumerable<Language>> GetSupportedLanguagesAfterLoginAsync(UserProfileData profile);
    }
}
