/*
 * Wraps a scan result; Printers is null when parsing returned null.
 */
namespace TALMEVIO.PrinterQuery;

public class NfindPrtResuts
{
    public List<IpRangeScanPrinter> Printers;
}
