/*
 * Chooses the request culture for ASP.NET Core localization from the user's culture, as reported
 * by the registered IUserCultureProvider.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using System.Globalization;
using Microsoft.AspNetCore.Localization;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

public class AuthTokenCultureProvider : IRequestCultureProvider
{
    // Get the culture from context
    public async Task<ProviderCultureResult?> DetermineProviderCultureResult(HttpContext httpContext)
    {
        var userService = httpContext.RequestServices.GetService<IUserCultureProvider>();

        try
        {
            // If no IUserCultureProvider is registered, GetService returns null and this call
            // throws; the catch below absorbs that.
            var culture = await userService.GetUserCultureAsync();
            if (culture != null)
            {
                return new ProviderCultureResult(culture.Name);
            }
        }
        catch (Exception)
        {
            // Ignore, fall back to the installed UI culture
        }

        // Reached when the lookup returns null or throws, so a culture name is always returned.
        return new ProviderCultureResult(CultureInfo.InstalledUICulture.Name);
    }
}
