using System.Runtime.Versioning;
using TALMEVIO.LPR;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.LPR;

/// <summary>
/// An LPR job received for a managed printer, with the matching Windows job and printer once
/// they have been found.
/// </summary>
[SupportedOSPlatform("windows")]
public class ManagedLprJob : LPRJob
{
    public ManagedLprJob(string queue, string spoolFile) : base(queue, spoolFile)
    {
    }

    /// <summary>
    /// The Windows spooler job the LPR job was sent for.
    /// </summary>
    public Win32.Print.Job? Win32Job { get; set; }

    /// <summary>
    /// The managed printer the Windows job was printed to.
    /// </summary>
    public ManagedPrinter? Printer { get; set; }
}
