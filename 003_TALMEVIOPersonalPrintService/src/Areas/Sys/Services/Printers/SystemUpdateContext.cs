namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Options and results of one system update run.
/// </summary>
public class SystemUpdateContext
{
    /// <summary>
    /// Whether the update was requested manually (true) or by the schedule (false).
    /// </summary>
    public bool IsManual { get; init; }

    /// <summary>
    /// Whether to run the printer update with debugging (don't delete the queue after update).
    /// </summary>
    public bool EnableDebug { get; init; }

    /// <summary>
    /// Whether to save the current printer names before updating.
    /// </summary>
    public bool SavePrinterNames { get; init; }

    /// <summary>
    /// Set once the driver utility update has run.
    /// </summary>
    public bool NdrvuUpdateExecuted { get; set; }

    /// <summary>
    /// Ids of the printers updated, deleted, skipped and failed in this run.
    /// </summary>
    public List<string> PrintersUpdated { get; } = new();
    public List<string> PrintersDeleted { get; } = new();
    public List<string> PrintersSkipped { get; } = new();
    public List<string> PrintersFailed { get; } = new();
}
