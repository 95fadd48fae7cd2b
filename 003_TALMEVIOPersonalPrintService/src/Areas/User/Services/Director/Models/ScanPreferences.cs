/*
 * Scan preferences of one directory user: default folder, default format and the allowed scan
 * destinations.
 */
using TALMEVIO.Gateway.API.Models.Limits;
using TALMEVIO.Gateway.API.Models.UserProfile;
using DirectoryModels = TALMEVIO.Gateway.API.Models.DirectoryServices;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

public class ScanPreferences
{
    public long Id { get; set; }

    public DirectoryModels.User? User { get; set; }

    public long UserId { get; set; }

    /// <summary>
    /// Non-nullable, but starts as null until a value is set or deserialized.
    /// </summary>
    public string DefaultFolder { get; set; } = null!;

    public string DefaultFormat { get; set; } = "pdf";

    /// <summary>
    /// Choices come from UserScanProfile's default destination list, with "email" preselected.
    /// </summary>
    public StringChoiceValueLimits DestinationLimits { get; set; } =
        new(UserScanProfile.Defaults.DefaultScanDestinations)
        {
            DefaultValue = "email"
        };
}
