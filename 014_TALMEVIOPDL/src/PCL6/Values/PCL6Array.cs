using System.Text;

namespace TALMEVIO.PDL.PCL6.Values;

/// <summary>
/// An array: after the array data type tag comes the element count as a tagged ubyte or uint16,
/// then that many untagged values of UnderlyingType.
/// </summary>
public class PCL6Array : IPCL6Value
{
    private IPCL6ArrayLengthValue? _length;
    private PCL6ScalarValue? _element;

    public PCL6DataType DataType { get; set; }
    public PCL6DataType UnderlyingType { get; set; }
    public List<IPCL6Value> Values { get; } = new();

    public bool IsDoneReading { get; private set; }
    public bool IsInvalid { get; private set; }

    public bool ReadNext(byte b, PCL6Options opts)
    {
        if (IsDoneReading || IsInvalid)
        {
            return false;
        }

        if (_length == null)
        {
            // The count is itself a tagged value, and only ubyte or uint16 are allowed.
            _length = b switch
            {
                (byte)PCL6DataType.ubyte => new PCL6UByteValue(),
                (byte)PCL6DataType.uint16 => new PCL6UInt16Value(),
                _ => null
            };
            IsInvalid = _length == null;
            return !IsInvalid;
        }

        if (!_length.IsDoneReading)
        {
            _length.ReadNext(b, opts);
            IsDoneReading = _length.IsDoneReading && _length.GetValueAsArrayLength() == 0;
            return true;
        }

        _element ??= UnderlyingType.CreateValue() as PCL6ScalarValue;
        if (_element == null)
        {
            IsInvalid = true;
            return false;
        }

        _element.ReadNext(b, opts);
        if (_element.IsDoneReading)
        {
            Values.Add(_element);
            _element = null;
            IsDoneReading = Values.Count == _length.GetValueAsArrayLength();
        }
        return true;
    }

    public bool EqualsValue(IPCL6Value other)
    {
        if (other is not PCL6Array array || array.DataType != this.DataType || array.Values.Count != this.Values.Count)
        {
            return false;
        }

        for (int i = 0; i < this.Values.Count; i++)
        {
            if (!this.Values[i].EqualsValue(array.Values[i]))
            {
                return false;
            }
        }
        return true;
    }

    public void Write(PCL6StreamWriter writer)
    {
        writer.WriteByte((byte)this.DataType);

        // Keeps the count type that was read, unless the element count no longer fits in it.
        if (_length == null || _length.GetValueAsArrayLength() != Values.Count)
        {
            _length = Values.Count <= byte.MaxValue && _length is not PCL6UInt16Value ? new PCL6UByteValue() : new PCL6UInt16Value();
            _length.SetValueToArrayLength(Values.Count);
        }
        _length.Write(writer);

        foreach (var value in Values)
        {
            ((PCL6ScalarValue)value).WriteData(writer);
        }
    }

    /// <summary>
    /// Decodes the elements of a ubyte array as text, e.g. a custom media name.
    /// </summary>
    public bool TryDecodeBytes(Encoding encoding, out string text)
    {
        if (this.DataType != PCL6DataType.ubyte_array || !IsDoneReading)
        {
            text = string.Empty;
            return false;
        }

        text = encoding.GetString(Values.Cast<PCL6UByteValue>().Select(v => v.Value).ToArray());
        return true;
    }
}
