using Microsoft.Win32.SafeHandles;

namespace TALMEVIO.Win32.SafeHandles;

/// <summary>
/// An LSA policy handle from LsaOpenPolicy, closed with LsaClose.
/// </summary>
public sealed class SafeLsaPolicyHandle : SafeHandleZeroOrMinusOneIsInvalid
{
    public SafeLsaPolicyHandle() : base(true)
    {
    }

    /// <summary>
    /// A new empty handle each time, used as the starting value before LsaOpenPolicy.
    /// </summary>
    public static SafeLsaPolicyHandle InvalidHandle => new();

    protected override bool ReleaseHandle()
    {
        return UnsafeNativeMethods.LsaClose(handle) == 0;
    }
}
