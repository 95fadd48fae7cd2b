using Microsoft.Win32.SafeHandles;

namespace TALMEVIO.Win32.SafeHandles;

/// <summary>
/// A buffer allocated by a network management function such as DsGetDcName, freed with
/// NetApiBufferFree.
/// </summary>
public sealed class SafeNetApiBufferHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    public SafeNetApiBufferHandle() : base(true)
    {
    }

    /// <summary>
    /// A new empty handle each time, used as the starting value before the native call.
    /// </summary>
    public static SafeNetApiBufferHandle InvalidHandle => new();

    protected override bool ReleaseHandle()
    {
        return UnsafeNativeMethods.NetApiBufferFree(handle) == 0;
    }
}
