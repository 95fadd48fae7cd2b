using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.SafeHandles;

/// <summary>
/// A terminal server handle from WTSOpenServer, closed with WTSCloseServer. The zero value is
/// WTS_CURRENT_SERVER_HANDLE, the local server, which is never closed.
/// </summary>
public sealed class SafeWtsServerHandle : SafeHandle
{
    public SafeWtsServerHandle() : base(IntPtr.Zero, true)
    {
    }

    public SafeWtsServerHandle(IntPtr handle, bool ownsHandle) : base(IntPtr.Zero, ownsHandle)
    {
        SetHandle(handle);
    }

    /// <summary>
    /// A new non-owning handle for the local server each time, so disposing one does not affect
    /// other callers.
    /// </summary>
    public static SafeWtsServerHandle InvalidHandle => new(IntPtr.Zero, false);

    public override bool IsInvalid => handle == IntPtr.Zero;

    protected override bool ReleaseHandle()
    {
        UnsafeNativeMethods.WTSCloseServer(handle);
        return true;
    }
}
