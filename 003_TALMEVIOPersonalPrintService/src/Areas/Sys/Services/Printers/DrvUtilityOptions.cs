using TALMEVIO.VPSX.PDM;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Options passed to the drvUtility utility.
/// </summary>
public class DrvUtilityOptions
{
    /// <summary>
    /// Make the installed printer the default printer.
    /// </summary>
    public bool SetAsDefault { get; set; }

    /// <summary>
    /// Do not save (register) the installed printer.
    /// </summary>
    public bool DoNotSave { get; set; }

    /// <summary>
    /// Run without prompts.
    /// </summary>
    public bool QuietMode { get; set; }

    /// <summary>
    /// Suppress pop-up messages.
    /// </summary>
    public bool SuppressPopUps { get; set; }

    /// <summary>
    /// Write debug output to the utility's log.
    /// </summary>
    public bool LogDebug { get; set; }

    /// <summary>
    /// Don't restrict print URLs to the intranet zone.
    /// </summary>
    public bool NoZoneRestrictions { get; set; }

    /// <summary>
    /// The user principal name the utility acts for.
    /// </summary>
    public string? UserPrincipalName { get; set; }

    /// <summary>
    /// Receives every entry the utility writes to its log while it runs.
    /// </summary>
    public Func<DrvUtilityLogEntry, Task>? LogProcessor { get; set; }
}
