namespace TALMEVIO.PDL.PCL6.Values;

public class PCL6UInt16Value : PCL6ScalarValue, IPCL6IntegerValue, IPCL6ArrayLengthValue
{
    public PCL6UInt16Value() : base(2) { }

    public override PCL6DataType DataType => PCL6DataType.uint16;

    public ushort Value { get; private set; }

    protected override void Decode(byte[] native) => Value = BitConverter.ToUInt16(native, 0);

    protected override byte[] Encode() => BitConverter.GetBytes(Value);

    public long GetIntegerValue() => Value;

    public int GetValueAsArrayLength() => Value;

    public void SetValueToArrayLength(int len)
    {
        Value = checked((ushort)len);
        SetDone();
    }
}
