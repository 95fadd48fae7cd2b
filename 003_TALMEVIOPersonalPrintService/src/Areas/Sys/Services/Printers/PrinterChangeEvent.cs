using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// A change to the set of printers in the printer repository.
/// </summary>
public class PrinterChangeEvent : EventArgs
{
    public PrinterChangeEvent(PrinterChangeEventType type, ManagedPrinter printer)
    {
        Type = type;
        Printer = printer;
    }

    /// <summary>
    /// The kind of change.
    /// </summary>
    public PrinterChangeEventType Type { get; }

    /// <summary>
    /// The printer added, updated or deleted.
    /// </summary>
    public ManagedPrinter Printer { get; }
}
