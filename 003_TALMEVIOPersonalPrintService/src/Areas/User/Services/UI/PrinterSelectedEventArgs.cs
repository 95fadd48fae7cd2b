/*
 * Payload for PrinterSelector events. The printer is null when the selection is cleared.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

public class PrinterSelectedEventArgs : EventArgs
{
    public PrinterSelectedEventArgs(LocalVpsxPrinter? p)
    {
        Printer = p;
    }

    public LocalVpsxPrinter? Printer { get; }
}
