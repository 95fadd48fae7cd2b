namespace TALMEVIO.Win32.SafeHandles;

/// <summary>
/// Memory allocated by the LSA, such as the lists from LsaLookupSids, freed with LsaFreeMemory.
/// </summary>
public sealed class SafeLsaMemoryHandle : SafeHandleIncrementableZeroInvalid
{
    public SafeLsaMemoryHandle() : base(true)
    {
    }

    private SafeLsaMemoryHandle(bool ownsHandle) : base(ownsHandle)
    {
    }

    /// <summary>
    /// A new empty handle each time, used as the starting value for out and ref arguments.
    /// </summary>
    public static SafeLsaMemoryHandle InvalidHandle => new();

    protected override bool ReleaseHandle()
    {
        return UnsafeNativeMethods.LsaFreeMemory(handle) == 0;
    }
}
