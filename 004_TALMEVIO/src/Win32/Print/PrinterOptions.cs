using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// PRINTER_OPTIONSW, passed to OpenPrinter2. cbSize must hold the size of this struct.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct PrinterOptions
{
    public uint cbSize;
    public PrinterOptionFlags dwFlags;
}
