namespace TALMEVIO.Win32.Print;

/// <summary>
/// Ways a printer can be removed. Given to <see cref="PrinterDeleter.TryToDeletePrinter"/> as the
/// set of ways to try, and reported back as the way that worked. Names are also parsed from the
/// text reported by the system service, so they must not be renamed.
/// </summary>
[Flags]
public enum DeletePrinterMethods
{
    None = 0,
    /// <summary>Open a local printer with full access and delete it.</summary>
    DeletePrinter = 0x1,
    /// <summary>Remove a per-user connection to a shared printer (\\server\printer).</summary>
    DeletePrinterConnection = 0x2,
    /// <summary>Purge queued jobs first, so the deletion is not left pending until they finish.</summary>
    PurgeJobs = 0x4,
    /// <summary>Deleted by the system service on the user's behalf; never tried in process.</summary>
    DeleteLocalPrinterAsAdmin = 0x8,

    All = DeletePrinter | DeletePrinterConnection,
    AllPlus = All | PurgeJobs,
}
