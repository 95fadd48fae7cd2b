using Microsoft.Win32.SafeHandles;

namespace TALMEVIO.Win32.SafeHandles;

/// <summary>
/// An INF file handle from SetupOpenInfFile, which returns INVALID_HANDLE_VALUE on failure. Closed
/// with SetupCloseInfFile.
/// </summary>
public sealed class SafeInfHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    public SafeInfHandle() : base(true)
    {
    }

    protected override bool ReleaseHandle()
    {
        UnsafeNativeMethods.SetupCloseInfFile(handle);
        return true;
    }
}
