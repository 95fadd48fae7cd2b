using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// PRINTER_NOTIFY_OPTIONS. dwVersion must be 2; a dwFlags of PRINTER_NOTIFY_OPTIONS_REFRESH asks
/// for a full refresh. lpTypes points to Count PRINTER_NOTIFY_OPTIONS_TYPE structs.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct PrinterNotifyOptions
{
    public uint dwVersion;
    public uint dwFlags;
    public uint Count;
    public IntPtr lpTypes;
}
