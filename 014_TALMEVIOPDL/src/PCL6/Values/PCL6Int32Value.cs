namespace TALMEVIO.PDL.PCL6.Values;

public class PCL6Int32Value : PCL6ScalarValue, IPCL6IntegerValue
{
    public PCL6Int32Value() : base(4) { }

    public override PCL6DataType DataType => PCL6DataType.sint32;

    public int Value { get; private set; }

    protected override void Decode(byte[] native) => Value = BitConverter.ToInt32(native, 0);

    protected override byte[] Encode() => BitConverter.GetBytes(Value);

    public long GetIntegerValue() => Value;
}
