using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// PRINTER_INFO_9, the current user's default DEVMODE of the printer.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct PrinterInfo9
{
    public IntPtr pDevMode;
}
