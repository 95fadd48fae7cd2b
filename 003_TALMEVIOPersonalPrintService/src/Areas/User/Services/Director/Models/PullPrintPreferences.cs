/*
 * Pull-print settings of one directory user: whether pull print is allowed, the delegate mode and
 * how delegations expire.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;
using DirectoryModels = TALMEVIO.Gateway.API.Models.DirectoryServices;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

public class PullPrintPreferences
{
    public long Id { get; set; }

    public DirectoryModels.User? User { get; set; }

    public long UserId { get; set; }

    public bool IsAllowed { get; set; }

    public UserDelegateMode DelegateMode { get; set; }

    public UserDelegateExpirationMode ExpirationMode { get; set; }

    public UserDelegateExpirationDurationType ExpirationDurationType { get; set; }

    /// <summary>
    /// The default duration of 7 is read in the unit chosen by ExpirationDurationType.
    /// </summary>
    public int ExpirationDuration { get; set; } = 7;
}
