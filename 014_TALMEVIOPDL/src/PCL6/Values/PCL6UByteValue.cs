namespace TALMEVIO.PDL.PCL6.Values;

public class PCL6UByteValue : PCL6ScalarValue, IPCL6IntegerValue, IPCL6ArrayLengthValue
{
    public PCL6UByteValue() : base(1) { }

    public override PCL6DataType DataType => PCL6DataType.ubyte;

    public byte Value { get; private set; }

    protected override void Decode(byte[] native) => Value = native[0];

    protected override byte[] Encode() => [Value];

    public long GetIntegerValue() => Value;

    public int GetValueAsArrayLength() => Value;

    public void SetValueToArrayLength(int len)
    {
        Value = checked((byte)len);
        SetDone();
    }
}
