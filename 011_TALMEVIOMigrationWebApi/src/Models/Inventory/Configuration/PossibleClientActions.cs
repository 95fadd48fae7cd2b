namespace TALMEVIO.Migration.WebApi.Models.Inventory.Configuration;

/// <summary>
/// All supported possible client actions.
/// </summary>
public enum PossibleClientActions
{
    /// <summary>Unknown client action or not yet determined.(Default)</summary>
    Unknown = 0,
    /// <summary>Do nothing.</summary>
    DoNothing = 1,
    /// <summary>Run a new scan.</summary>
    DoScan = 2,
    /// <summary>Upgrade driver.</summary>
    DoUpgrade = 3,
    /// <summary>Do nothing, it is ok to ask again later.</summary>
    AskAgainLater = 4
}
