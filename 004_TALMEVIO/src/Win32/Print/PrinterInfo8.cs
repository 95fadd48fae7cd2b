using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// PRINTER_INFO_8, the global default DEVMODE of the printer.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct PrinterInfo8
{
    public IntPtr pDevMode;
}
