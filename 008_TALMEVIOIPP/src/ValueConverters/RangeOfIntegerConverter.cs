using System.Text;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// 8 bytes: lower bound (4) and upper bound (4).
/// </summary>
public class RangeOfIntegerConverter : IValueConverter
{
    public static RangeOfIntegerConverter Instance { get; } = new RangeOfIntegerConverter();

    public async Task<object?> ReadValueAsync(DecodeContext context, int length)
    {
        if (length != 8)
        {
            throw new InvalidDataException($"RangeOfInteger value must be 8 bytes, not {length}");
        }
        var b = await context.ReadBufferAsync(8);
        return new IntegerRange(Int32Converter.Decode(b, 0), Int32Converter.Decode(b, 4));
    }

    public void WriteValue(Stream stream, Encoding encoding, object? value)
    {
        var range = (IntegerRange)value!;
        Int32Converter.Encode(stream, range.Min);
        Int32Converter.Encode(stream, range.Max);
    }

    public short GetLength(Encoding encoding, object? value) => 8;
}
