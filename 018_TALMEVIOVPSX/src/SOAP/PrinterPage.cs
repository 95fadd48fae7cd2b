/*
 * A generic page of printers with first, last and total counts; Printers may be null.
 */
namespace TALMEVIO.VPSX.SOAP;

public class PrinterPage<TPrinter>
{
    public IEnumerable<TPrinter>? Printers { get; set; }

    public int FirstPrinter { get; set; }
    public int LastPrinter { get; set; }
    public int TotalPrinters { get; set; }
}
