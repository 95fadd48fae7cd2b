namespace TALMEVIO.Win32.Print;

/// <summary>
/// The outcome of <see cref="PrinterDeleter.TryToDeletePrinter"/>. HowRemoved stays None when
/// nothing removed the printer.
/// </summary>
public class PrinterDeleterResults
{
    public bool IsRemoved { get; set; }

    public DeletePrinterMethods HowRemoved { get; set; } = DeletePrinterMethods.None;
}
