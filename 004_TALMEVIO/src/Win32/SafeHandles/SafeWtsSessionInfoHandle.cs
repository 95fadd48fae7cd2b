using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.SafeHandles;

/// <summary>
/// A buffer allocated by WTSEnumerateSessions or WTSQuerySessionInformation, freed with
/// WTSFreeMemory.
/// </summary>
public sealed class SafeWtsSessionInfoHandle : SafeHandleIncrementableZeroInvalid
{
    public SafeWtsSessionInfoHandle() : base(true)
    {
    }

    private SafeWtsSessionInfoHandle(bool ownsHandle) : base(ownsHandle)
    {
    }

    public T MarshalToStruct<T>() where T : struct
    {
        return Marshal.PtrToStructure<T>(handle);
    }

    public string MarshalToString()
    {
        return IsInvalid ? string.Empty : Marshal.PtrToStringUni(handle) ?? string.Empty;
    }

    protected override bool ReleaseHandle()
    {
        UnsafeNativeMethods.WTSFreeMemory(handle);
        return true;
    }
}
