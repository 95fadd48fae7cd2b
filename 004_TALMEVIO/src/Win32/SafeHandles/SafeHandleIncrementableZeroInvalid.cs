using System.Reflection;
using System.Runtime.InteropServices;

namespace TALMEVIO.Win32.SafeHandles;

/// <summary>
/// A handle to a native buffer of fixed-size entries. GetIncrementable gives a second handle of the
/// same type that points at the same address but does not own it, so a caller can walk the entries
/// with Increment while this handle alone frees the buffer. A zero value is invalid.
/// </summary>
public abstract class SafeHandleIncrementableZeroInvalid : SafeHandle
{
    protected SafeHandleIncrementableZeroInvalid() : base(IntPtr.Zero, true)
    {
    }

    protected SafeHandleIncrementableZeroInvalid(bool ownsHandle) : base(IntPtr.Zero, ownsHandle)
    {
    }

    public override bool IsInvalid => handle == IntPtr.Zero;

    /// <summary>
    /// Returns a non-owning handle of the same type, starting at the address of this one. Closing
    /// the copy never frees the buffer.
    /// </summary>
    public SafeHandleIncrementableZeroInvalid GetIncrementable()
    {
        var copy = (SafeHandleIncrementableZeroInvalid)Activator.CreateInstance(GetType(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, [false], null)!;
        copy.CopyStateFrom(this);
        copy.SetHandle(handle);
        return copy;
    }

    /// <summary>
    /// Moves the address forward by the given number of bytes. Only meant for the non-owning
    /// copies from GetIncrementable; moving an owning handle would free the wrong address.
    /// </summary>
    public void Increment(int bytes)
    {
        SetHandle(new IntPtr(handle.ToInt64() + bytes));
    }

    /// <summary>
    /// Lets a subclass carry extra state, such as an entry count, into its copies.
    /// </summary>
    protected virtual void CopyStateFrom(SafeHandleIncrementableZeroInvalid source)
    {
    }
}
