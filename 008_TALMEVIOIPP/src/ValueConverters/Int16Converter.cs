using System.Buffers.Binary;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// Big-endian (network order) 2-byte integers, as used for lengths and the operation/status field.
/// </summary>
public static class Int16Converter
{
    public static short Decode(byte[] buf, int offset) => BinaryPrimitives.ReadInt16BigEndian(buf.AsSpan(offset, 2));

    public static void Encode(byte[] buf, int offset, short value) => BinaryPrimitives.WriteInt16BigEndian(buf.AsSpan(offset, 2), value);

    public static void Encode(Stream stream, short value)
    {
        Span<byte> buf = stackalloc byte[2];
        BinaryPrimitives.WriteInt16BigEndian(buf, value);
        stream.Write(buf);
    }
}
