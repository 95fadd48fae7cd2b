/*
 * Turns the text table printed by a printer scan into IpRangeScanPrinter objects.
 * ParseFindPrtOutput splits the output into lines and fields, skips the heading row and reads ten
 * positional fields per row. It maps the Y/N columns to CapabilityFlag values, then calls
 * DetermineCommsTypeAndPort to pick a connection type and port from those flags. The properties
 * have private setters, so instances come only from the parser.
 */
namespace TALMEVIO.PrinterQuery;

public class IpRangeScanPrinter
{
    public string Ip { get; private set;}
    public string Description { get; private set;}
    public CapabilityFlag Pcl { get; private set; }
    public CapabilityFlag Postscript { get; private set; }
    public CapabilityFlag Pjl { get; private set; }
    public CapabilityFlag Lpd { get; private set; }
    public CapabilityFlag Sock { get; private set; }
    public CapabilityFlag Ipp { get; private set; }
    public string Contact { get; private set; }
    public string Location { get; private set; }

    public string CommsType { get; private set; }
    public int Port { get; private set; }

    public static List<IpRangeScanPrinter> ParseFindPrtOutput(string output, SeparatorType separatorType)
    {
        var printers = new List<IpRangeScanPrinter>();

        // Unknown yields null rather than an empty list, before any text is examined.
        if (separatorType == SeparatorType.Unknown) {
            return null;
        }
        string separator;
        switch (separatorType) {
            case SeparatorType.Tab:
                separator = "\t";
                break;
            case SeparatorType.Comma:
                separator = ",";
                break;
            case SeparatorType.Unknown:
                return null;
            default:
                throw new ArgumentOutOfRangeException(nameof(separatorType), separatorType, null);
        }

        // Splitting on '\n' alone leaves a trailing '\r' on CRLF output, and the Trim on each
        // field removes it.
        var lines = output.Split('\n', StringSplitOptions.None);
        bool first = false;
        foreach (var line in lines) {
            var lineParts = line.Split(separator.ToCharArray(), StringSplitOptions.None);
            // Lines with no separator, such as blank lines or the empty piece after a final
            // newline, are ignored and never count as the heading row. A data row needs at least
            // ten fields, or the indexing below throws.
            if (lineParts.Length > 1) {
                // skip the first line  (it has headings not data)
                if (!first) {
                    first = true;
                    continue;
                }

                // The fields are positional: IP, description, six capability flags, contact and
                // location. Quotes are stripped from the three text fields.
                var printer = new IpRangeScanPrinter() {
                    Ip = lineParts[0].Trim(),
                    Description = lineParts[1].Trim().Replace("\"",""),
                    Pcl = ParseCapabilityFlag(lineParts[2].Trim()),
                    Postscript = ParseCapabilityFlag(lineParts[3].Trim()),
                    Pjl = ParseCapabilityFlag(lineParts[4].Trim()),
                    Lpd = ParseCapabilityFlag(lineParts[5].Trim()),
                    Sock = ParseCapabilityFlag(lineParts[6].Trim()),
                    Ipp = ParseCapabilityFlag(lineParts[7].Trim()),
                    Contact = lineParts[8].Trim().Replace("\"",""),
                    Location = lineParts[9].Trim().Replace("\"","")
                };

                // This must run after the flags are assigned, because it reads them.
                printer.DetermineCommsTypeAndPort();

                printers.Add(printer);

            }
        }

        return printers;
    }

    private static CapabilityFlag ParseCapabilityFlag(string flag)
    {
        // Only an exact uppercase Y or N is recognized; "y", a blank or anything else becomes
        // Unknown.
        switch (flag) {
            case "Y":
                return CapabilityFlag.True;
            case "N":
                return CapabilityFlag.False;
            default:
                return CapabilityFlag.Unknown;
        }
    }

    private void DetermineCommsTypeAndPort()
    {
        // The order sets the priority. A printer with Pjl N, Ipp Y and Lpd Y becomes TCPIP/IPP on
        // 631, not LPD. Unknown flags count as absent, and with no true flag the result is Unknown
        // with port 0.
        if (Pjl == CapabilityFlag.True)
        {
            CommsType = "TCPIP/PJL";
            Port = 9100;
        }
        else if (Ipp == CapabilityFlag.True)
        {
            CommsType = "TCPIP/IPP";
            Port = 631;
        }
        else if (Sock == CapabilityFlag.True)
        {
            CommsType = "TCPIP/SOCK";
            Port = 9100;
        }
        else if (Lpd == CapabilityFlag.True)
        {
            CommsType = "TCPIP/LPD";
            Port = 515;
        }
        else
        {
            CommsType = "Unknown";
            Port = 0;
        }
    }
}
