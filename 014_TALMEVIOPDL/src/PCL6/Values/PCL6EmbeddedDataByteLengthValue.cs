namespace TALMEVIO.PDL.PCL6.Values;

/// <summary>
/// Embedded data with a 1-byte length: the 0xFB tag, the length, then up to 255 data bytes.
/// </summary>
public class PCL6EmbeddedDataByteLengthValue : PCL6EmbeddedDataValue
{
    public PCL6EmbeddedDataByteLengthValue() : base(1) { }

    public override PCL6DataType DataType => PCL6DataType.embedded_data_length_byte;

    protected override void WriteLength(PCL6StreamWriter writer, int length)
    {
        writer.WriteByte(checked((byte)length));
    }
}
