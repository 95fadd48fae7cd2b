namespace TALMEVIO.PDL.PCL6.Values;

/// <summary>
/// Embedded data after an operator: the 0xFA tag, a 4-byte length, then that many data bytes.
/// The data is kept only with PCL6Options.ReadEmbeddedData; otherwise it is skipped.
/// </summary>
public class PCL6EmbeddedDataValue : IPCL6EmbeddedDataValue
{
    private readonly byte[] _lengthBytes;
    private int _lengthRead;
    private byte[] _data = [];
    private int _dataRead;

    public PCL6EmbeddedDataValue() : this(4) { }

    protected PCL6EmbeddedDataValue(int lengthSize)
    {
        _lengthBytes = new byte[lengthSize];
    }

    public virtual PCL6DataType DataType => PCL6DataType.embedded_data_length;

    public int Length { get; private set; }

    public bool IsDoneReading => _lengthRead == _lengthBytes.Length && _dataRead == Length;

    public bool IsInvalid { get; private set; }

    public bool ReadNext(byte b, PCL6Options opts)
    {
        return Read([b], 0, 1, opts) == 1;
    }

    public int Read(byte[] buffer, int pos, int count, PCL6Options opts)
    {
        int consumed = 0;
        while (_lengthRead < _lengthBytes.Length && consumed < count)
        {
            _lengthBytes[_lengthRead++] = buffer[pos + consumed++];
            if (_lengthRead == _lengthBytes.Length)
            {
                var native = (byte[])_lengthBytes.Clone();
                ByteSwapper.SwapIfNeeded(opts, native);
                long length = native.Length == 1 ? native[0] : BitConverter.ToUInt32(native, 0);
                if (length > Array.MaxLength)
                {
                    IsInvalid = true;
                    return consumed;
                }
                Length = (int)length;
                if (opts.HasFlag(PCL6Options.ReadEmbeddedData))
                {
                    _data = new byte[Length];
                }
            }
        }

        int take = Math.Min(Length - _dataRead, count - consumed);
        if (_lengthRead == _lengthBytes.Length && take > 0)
        {
            if (_data.Length == Length)
            {
                Buffer.BlockCopy(buffer, pos + consumed, _data, _dataRead, take);
            }
            _dataRead += take;
            consumed += take;
        }
        return consumed;
    }

    /// <summary>
    /// The data bytes without tag and length; empty when the data was skipped.
    /// </summary>
    public byte[] GetEmbeddedData() => _data;

    public bool EqualsValue(IPCL6Value other)
    {
        return other is IPCL6EmbeddedDataValue data
            && data.DataType == this.DataType
            && data.GetEmbeddedData().AsSpan().SequenceEqual(_data);
    }

    public void Write(PCL6StreamWriter writer)
    {
        writer.WriteByte((byte)this.DataType);
        WriteLength(writer, _data.Length);
        writer.Write(_data);
    }

    protected virtual void WriteLength(PCL6StreamWriter writer, int length)
    {
        writer.Write(length);
    }
}
