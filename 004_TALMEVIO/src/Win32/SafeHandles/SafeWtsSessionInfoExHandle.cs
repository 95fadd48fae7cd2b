using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.SafeHandles;

/// <summary>
/// A buffer allocated by WTSEnumerateSessionsEx. WTSFreeMemoryEx needs the type and the number of
/// entries, so both must be set before the handle is released.
/// </summary>
public sealed class SafeWtsSessionInfoExHandle : SafeHandleIncrementableZeroInvalid
{
    public SafeWtsSessionInfoExHandle() : base(true)
    {
    }

    private SafeWtsSessionInfoExHandle(bool ownsHandle) : base(ownsHandle)
    {
    }

    public SessionInfoType InfoType { get; set; }

    public uint NumberOfEntries { get; set; }

    public T MarshalToStruct<T>() where T : struct
    {
        return Marshal.PtrToStructure<T>(handle);
    }

    protected override void CopyStateFrom(SafeHandleIncrementableZeroInvalid source)
    {
        var other = (SafeWtsSessionInfoExHandle)source;
        InfoType = other.InfoType;
        NumberOfEntries = other.NumberOfEntries;
    }

    protected override bool ReleaseHandle()
    {
        return UnsafeNativeMethods.WTSFreeMemoryEx(InfoType, handle, NumberOfEntries);
    }
}
