namespace TALMEVIO.PDL.PCL6.Values;

public class PCL6UInt32Value : PCL6ScalarValue, IPCL6IntegerValue
{
    public PCL6UInt32Value() : base(4) { }

    public override PCL6DataType DataType => PCL6DataType.uint32;

    public uint Value { get; private set; }

    protected override void Decode(byte[] native) => Value = BitConverter.ToUInt32(native, 0);

    protected override byte[] Encode() => BitConverter.GetBytes(Value);

    public long GetIntegerValue() => Value;
}
