using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.Print;

/// <summary>
/// PRINTER_DEFAULTSW, passed to OpenPrinter. DesiredAccess decides which later operations the
/// handle allows.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct PrintDefaults
{
    public string Datatype;
    public IntPtr DevMode;
    public AccessMask DesiredAccess;
}
