using System.Text;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// Raw bytes, also used for tags this library does not know. A string value is written in the
/// message encoding.
/// </summary>
public class OctetStringConverter : IValueConverter
{
    public static OctetStringConverter Instance { get; } = new OctetStringConverter();

    private static byte[] ToBytes(Encoding encoding, object? value) => value switch
    {
        null => Array.Empty<byte>(),
        byte[] b => b,
        _ => encoding.GetBytes(value.ToString() ?? string.Empty),
    };

    public async Task<object?> ReadValueAsync(DecodeContext context, int length) => await context.ReadBufferAsync(length);

    public void WriteValue(Stream stream, Encoding encoding, object? value) => stream.Write(ToBytes(encoding, value));

    public short GetLength(Encoding encoding, object? value) => checked((short)ToBytes(encoding, value).Length);
}
