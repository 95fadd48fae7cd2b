/*
 * Maps three JobSortMethod values to localized labels; each call builds a new dictionary using the
 * localizer the caller passes in.
 */
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Shared;


public class JobSortMethodDisplayValues
{
    public static Dictionary<JobSortMethod, string> GetDisplayValues(IStringLocalizer<Localization> L) =>
        new()
        {
            { JobSortMethod.PrintTimeNewest, L["Newest First"] },
            { JobSortMethod.PrintTimeOldest, L["Oldest First"] },
            { JobSortMethod.DocumentName, L["Document Name"] },
        };
}
