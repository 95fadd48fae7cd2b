namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// Represents the result returned from a VSPA session connection attempt.
/// Includes user claim values such as terminal ID and IP address.
/// </summary>
public class VspaConnectResult
{
    /// <summary>
    /// Gets or sets a value indicating whether the VSPA connection
    /// was successfully established.
    /// </summary>
    public bool Success { get; init; }

    /// <summary>
    /// The terminal identifier returned by VSPA if required.
    /// </summary>
    public string Terminal { get; set; }

    /// <summary>
    /// The user's IP address as resolved by VSPA.
    /// </summary>
    public string IpAddress { get; set; }

    /// <summary>
    /// Carries the groups from the session result; no group list is filled in here, so callers
    /// should be ready for null.
    /// </summary>
    public List<string> UserGroups { get; set; }
}
