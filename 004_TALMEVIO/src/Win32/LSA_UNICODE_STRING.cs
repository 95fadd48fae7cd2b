using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// LSA_UNICODE_STRING. Length and MaximumLength count bytes, and Buffer need not end in a NUL.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct LSA_UNICODE_STRING
{
    public ushort Length;
    public ushort MaximumLength;
    public IntPtr Buffer;
}
