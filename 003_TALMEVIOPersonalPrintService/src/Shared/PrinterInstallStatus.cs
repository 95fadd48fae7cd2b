using TALMEVIO.PersonalPrint.Service.Models.VPSX;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Install progress of one print server printer, reported by the add-printer dialog to the pages
/// that list the printer.
/// </summary>
public class PrinterInstallStatus
{
    /// <summary>
    /// The printer being installed
    /// </summary>
    public VpsxPrinter Printer { get; set; } = default!;

    /// <summary>
    /// True while the install runs
    /// </summary>
    public bool Installing { get; set; }

    /// <summary>
    /// True once the printer is installed
    /// </summary>
    public bool AlreadyInstalled { get; set; }
}
