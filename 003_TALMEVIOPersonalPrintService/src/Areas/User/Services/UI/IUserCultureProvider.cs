/*
 * Gets the user's culture, and sets it from a culture name.
 */
using System.Globalization;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

public interface IUserCultureProvider
{
    Task<CultureInfo> GetUserCultureAsync();
    Task<CultureInfo> SetUserCultureAsync(string culture);
}
