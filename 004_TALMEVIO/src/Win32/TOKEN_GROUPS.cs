using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// TOKEN_GROUPS. Groups is declared with one entry; the others follow it in the native buffer and
/// are read from the offset of Groups.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct TOKEN_GROUPS
{
    public uint GroupCount;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
    public SID_AND_ATTRIBUTES[] Groups;
}
