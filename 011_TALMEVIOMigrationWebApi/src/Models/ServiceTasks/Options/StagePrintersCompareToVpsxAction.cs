namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options;

/// <summary>
/// Valid values for StagePrintersCatalogQuality method.
/// </summary>
public enum StagePrintersCompareToVpsxAction
{
    /// <summary>No action, just a spot check.(Default)</summary>
    DoNothing = 0,
    /// <summary>Find any sites that are in Staged but not in VPSX.</summary>
    FindStagedNotInVpsx = 1,
    /// <summary>Remove any sites that are in Staged but not in VPSX.</summary>
    RemoveStagedNotInVpsx = 2,
}
