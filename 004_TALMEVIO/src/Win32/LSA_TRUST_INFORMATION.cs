using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// LSA_TRUST_INFORMATION, one domain of a referenced domain list.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct LSA_TRUST_INFORMATION
{
    public LSA_UNICODE_STRING Name;
    public IntPtr Sid;
}
