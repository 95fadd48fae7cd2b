namespace TALMEVIO.PDL.PCL6.Values;

public class PCL6AttrUByteValue : PCL6ScalarValue, IPCL6AttributeIdValue
{
    public PCL6AttrUByteValue() : base(1) { }

    public override PCL6DataType DataType => PCL6DataType.attr_ubyte;

    public byte Value { get; private set; }

    protected override void Decode(byte[] native) => Value = native[0];

    protected override byte[] Encode() => [Value];

    public int GetRawAttributeID() => Value;
}
