using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// LSA_TRANSLATED_NAME. DomainIndex points into the referenced domain list, or is negative when
/// there is no domain.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct LSA_TRANSLATED_NAME
{
    public SidNameUse Use;
    public LSA_UNICODE_STRING Name;
    public int DomainIndex;
}
