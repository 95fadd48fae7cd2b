namespace TALMEVIO.PDL.PCL6.Values;

public class PCL6Int16Value : PCL6ScalarValue, IPCL6IntegerValue
{
    public PCL6Int16Value() : base(2) { }

    public override PCL6DataType DataType => PCL6DataType.sint16;

    public short Value { get; private set; }

    protected override void Decode(byte[] native) => Value = BitConverter.ToInt16(native, 0);

    protected override byte[] Encode() => BitConverter.GetBytes(Value);

    public long GetIntegerValue() => Value;
}
