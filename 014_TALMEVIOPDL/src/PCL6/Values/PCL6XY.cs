namespace TALMEVIO.PDL.PCL6.Values;

/// <summary>
/// An x,y pair: two untagged values of UnderlyingType after the xy data type tag.
/// </summary>
public class PCL6XY : IPCL6Value
{
    private readonly PCL6ScalarValue?[] _values = new PCL6ScalarValue?[2];
    private int _current;

    public PCL6DataType DataType { get; set; }
    public PCL6DataType UnderlyingType { get; set; }

    public bool IsDoneReading => _current == _values.Length;
    public bool IsInvalid { get; private set; }

    public bool ReadNext(byte b, PCL6Options opts)
    {
        if (IsDoneReading || IsInvalid)
        {
            return false;
        }

        var value = _values[_current] ??= UnderlyingType.CreateValue() as PCL6ScalarValue;
        if (value == null)
        {
            IsInvalid = true;
            return false;
        }

        value.ReadNext(b, opts);
        if (value.IsDoneReading)
        {
            _current++;
        }
        return true;
    }

    public bool EqualsValue(IPCL6Value other)
    {
        return other is PCL6XY xy
            && xy.DataType == this.DataType
            && xy.IsDoneReading && this.IsDoneReading
            && xy._values[0]!.EqualsValue(this._values[0]!)
            && xy._values[1]!.EqualsValue(this._values[1]!);
    }

    public void Write(PCL6StreamWriter writer)
    {
        writer.WriteByte((byte)this.DataType);
        WriteData(writer);
    }

    /// <summary>
    /// Writes both values without tags, as box elements are written.
    /// </summary>
    internal void WriteData(PCL6StreamWriter writer)
    {
        foreach (var value in _values)
        {
            value?.WriteData(writer);
        }
    }
}
