using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// PRINTER_INFO_3, the printer's security descriptor.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct PrinterInfo3
{
    public IntPtr pSecurityDescriptor;
}
