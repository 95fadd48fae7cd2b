namespace TALMEVIO.PDL.PCL6.Values;

/// <summary>
/// A box: two untagged x,y pairs (UnderlyingType is the xy type) after the box data type tag.
/// </summary>
public class PCL6Box : IPCL6Value
{
    private readonly PCL6XY?[] _values = new PCL6XY?[2];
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

        var value = _values[_current] ??= UnderlyingType.CreateValue() as PCL6XY;
        if (value == null || !value.ReadNext(b, opts))
        {
            IsInvalid = true;
            return false;
        }

        if (value.IsDoneReading)
        {
            _current++;
        }
        return true;
    }

    public bool EqualsValue(IPCL6Value other)
    {
        return other is PCL6Box box
            && box.DataType == this.DataType
            && box.IsDoneReading && this.IsDoneReading
            && box._values[0]!.EqualsValue(this._values[0]!)
            && box._values[1]!.EqualsValue(this._values[1]!);
    }

    public void Write(PCL6StreamWriter writer)
    {
        writer.WriteByte((byte)this.DataType);
        foreach (var value in _values)
        {
            value?.WriteData(writer);
        }
    }
}
