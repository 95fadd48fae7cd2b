using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

[StructLayout(LayoutKind.Sequential)]
internal struct SID_AND_ATTRIBUTES
{
    public IntPtr Sid;
    public uint Attributes;
}
