using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// PRINTER_NOTIFY_OPTIONS_TYPE. pFields points to Count WORD field codes.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct PrinterNotifyOptionsType
{
    public PrinterOrJobNotifyType Type;
    public ushort Reserved0;
    public uint Reserved1;
    public uint Reserved2;
    public uint Count;
    public IntPtr pFields;
}
