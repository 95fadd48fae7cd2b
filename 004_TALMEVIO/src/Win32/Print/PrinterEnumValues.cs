using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// PRINTER_ENUM_VALUESW, one value from EnumPrinterDataEx. pData points into the same buffer.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct PrinterEnumValues
{
    public string pValueName;
    public uint cbValueName;
    public uint dwType;
    public IntPtr pData;
    public uint cbData;
}
