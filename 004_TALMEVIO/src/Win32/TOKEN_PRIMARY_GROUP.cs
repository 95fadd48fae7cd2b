using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

[StructLayout(LayoutKind.Sequential)]
internal struct TOKEN_PRIMARY_GROUP
{
    public IntPtr PrimaryGroup;
}
