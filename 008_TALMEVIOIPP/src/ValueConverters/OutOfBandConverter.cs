using System.Text;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// Out-of-band tags (0x10 to 0x1F) carry no value; any bytes sent anyway are skipped.
/// </summary>
public class OutOfBandConverter : IValueConverter
{
    public OutOfBandValueType ValueType { get; }

    public OutOfBandConverter(OutOfBandValueType valueType)
    {
        ValueType = valueType;
    }

    public async Task<object?> ReadValueAsync(DecodeContext context, int length)
    {
        await context.ReadBufferAsync(length);
        return new OutOfBandValue(ValueType);
    }

    public void WriteValue(Stream stream, Encoding encoding, object? value)
    {
    }

    public short GetLength(Encoding encoding, object? value) => 0;
}
