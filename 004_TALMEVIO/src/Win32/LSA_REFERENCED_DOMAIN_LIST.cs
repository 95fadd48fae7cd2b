using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// LSA_REFERENCED_DOMAIN_LIST. Domains points to Entries LSA_TRUST_INFORMATION structs.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct LSA_REFERENCED_DOMAIN_LIST
{
    public uint Entries;
    public IntPtr Domains;
}
