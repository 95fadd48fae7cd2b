namespace TALMEVIO.PDL.PCL6.Values;

/// <summary>
/// A fixed-size PCL XL value (ubyte, uint16, uint32, sint16, sint32, real32 or an attribute ID).
/// Its bytes follow the data type tag in the stream's byte order; ReadNext swaps them to this
/// machine's order when the options say so.
/// </summary>
public abstract class PCL6ScalarValue : IPCL6Value
{
    private readonly byte[] _bytes;
    private int _read;

    protected PCL6ScalarValue(int size)
    {
        _bytes = new byte[size];
    }

    public abstract PCL6DataType DataType { get; }

    public bool IsDoneReading => _read == _bytes.Length;

    /// <summary>
    /// A fixed-size value cannot be malformed.
    /// </summary>
    public bool IsInvalid => false;

    /// <summary>
    /// Returns false once all bytes of the value have been read.
    /// </summary>
    public bool ReadNext(byte b, PCL6Options opts)
    {
        if (IsDoneReading)
        {
            return false;
        }

        _bytes[_read++] = b;
        if (IsDoneReading)
        {
            var native = (byte[])_bytes.Clone();
            ByteSwapper.SwapIfNeeded(opts, native);
            Decode(native);
        }
        return true;
    }

    public bool EqualsValue(IPCL6Value other)
    {
        return other is PCL6ScalarValue scalar
            && scalar.DataType == this.DataType
            && scalar.Encode().AsSpan().SequenceEqual(this.Encode());
    }

    public void Write(PCL6StreamWriter writer)
    {
        writer.WriteByte((byte)this.DataType);
        WriteData(writer);
    }

    /// <summary>
    /// Writes the value without its tag, as array, xy and box elements are written.
    /// </summary>
    internal void WriteData(PCL6StreamWriter writer)
    {
        writer.WriteValueBytes(Encode());
    }

    /// <summary>
    /// Sets the value from its bytes in this machine's byte order.
    /// </summary>
    protected abstract void Decode(byte[] native);

    /// <summary>
    /// The value's bytes in this machine's byte order.
    /// </summary>
    protected abstract byte[] Encode();

    /// <summary>
    /// Marks a value that was set in code rather than read as complete.
    /// </summary>
    protected void SetDone()
    {
        _read = _bytes.Length;
    }
}
