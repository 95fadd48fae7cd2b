using System.Runtime.InteropServices;

namespace TALMEVIO.Win32;

/// <summary>
/// LSA_OBJECT_ATTRIBUTES. LsaOpenPolicy ignores the contents, so every member is left zero.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct LSA_OBJECT_ATTRIBUTES
{
    public uint Length;
    public IntPtr RootDirectory;
    public IntPtr ObjectName;
    public uint Attributes;
    public IntPtr SecurityDescriptor;
    public IntPtr SecurityQualityOfService;
}
