namespace TALMEVIO.PDL.PCL6.Values;

public class PCL6AttrUInt16Value : PCL6ScalarValue, IPCL6AttributeIdValue
{
    public PCL6AttrUInt16Value() : base(2) { }

    public override PCL6DataType DataType => PCL6DataType.attr_uint16;

    public ushort Value { get; private set; }

    protected override void Decode(byte[] native) => Value = BitConverter.ToUInt16(native, 0);

    protected override byte[] Encode() => BitConverter.GetBytes(Value);

    public int GetRawAttributeID() => Value;
}
