using System.Buffers.Binary;
using System.Globalization;
using System.Text;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// Big-endian 4-byte integers: the request id, and the values of the integer and enum tags.
/// </summary>
public class Int32Converter : IValueConverter
{
    public static Int32Converter Instance { get; } = new Int32Converter();

    public static int Decode(byte[] buf, int offset) => BinaryPrimitives.ReadInt32BigEndian(buf.AsSpan(offset, 4));

    public static void Encode(byte[] buf, int offset, int value) => BinaryPrimitives.WriteInt32BigEndian(buf.AsSpan(offset, 4), value);

    public static void Encode(Stream stream, int value)
    {
        Span<byte> buf = stackalloc byte[4];
        BinaryPrimitives.WriteInt32BigEndian(buf, value);
        stream.Write(buf);
    }

    public async Task<object?> ReadValueAsync(DecodeContext context, int length)
    {
        if (length != 4)
        {
            throw new InvalidDataException($"Integer value must be 4 bytes, not {length}");
        }
        return await context.ReadIntAsync();
    }

    public void WriteValue(Stream stream, Encoding encoding, object? value) => Encode(stream, Convert.ToInt32(value, CultureInfo.InvariantCulture));

    public short GetLength(Encoding encoding, object? value) => 4;
}
