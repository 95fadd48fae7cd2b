/*
 * General preferences of one directory user: language, date format and date delimiter. Each is
 * validated by its own attribute, IetfLanguageTag, DateFormat or DateDelimiter, and each carries a
 * CaseInsensitive marker.
 */
using TALMEVIO.Gateway.API;
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Util.Validation;
using DirectoryModels = TALMEVIO.Gateway.API.Models.DirectoryServices;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

public class GeneralPreferences
{
    public long Id { get; set; }

    public DirectoryModels.User? User { get; set; }

    public long UserId { get; set; }

    [CaseInsensitive]
    [IetfLanguageTag]
    public string? Language { get; set; }

    /// <summary>
    /// This CaseInsensitive attribute is fully qualified from the TALMEVIO.Migration.WebApi.Models
    /// namespace, unlike those on the other two fields.
    /// </summary>
    [TALMEVIO.Migration.WebApi.Models.CaseInsensitive]
    [DateFormat]
    public string? DateFormat { get; set; }

    [CaseInsensitive]
    [DateDelimiter]
    public string? DateDelimiter { get; set; }
}
