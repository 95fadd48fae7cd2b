using System.Text;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// One byte: 1 for true, 0 for false.
/// </summary>
public class BooleanConverter : IValueConverter
{
    public static BooleanConverter Instance { get; } = new BooleanConverter();

    public async Task<object?> ReadValueAsync(DecodeContext context, int length)
    {
        if (length != 1)
        {
            throw new InvalidDataException($"Boolean value must be 1 byte, not {length}");
        }
        return await context.ReadBoolAsync();
    }

    public void WriteValue(Stream stream, Encoding encoding, object? value) => stream.WriteByte(value is true ? (byte)1 : (byte)0);

    public short GetLength(Encoding encoding, object? value) => 1;
}
