using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// PRINTER_INFO_4W, the cheapest level to enumerate: name, server and attributes only.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct PrinterInfo4
{
    public string pPrinterName;
    public string pServerName;
    public PrinterAttributes Attributes;
}
