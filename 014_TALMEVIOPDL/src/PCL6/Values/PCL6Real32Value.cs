namespace TALMEVIO.PDL.PCL6.Values;

public class PCL6Real32Value : PCL6ScalarValue
{
    public PCL6Real32Value() : base(4) { }

    public override PCL6DataType DataType => PCL6DataType.real32;

    public float Value { get; private set; }

    protected override void Decode(byte[] native) => Value = BitConverter.ToSingle(native, 0);

    protected override byte[] Encode() => BitConverter.GetBytes(Value);
}
