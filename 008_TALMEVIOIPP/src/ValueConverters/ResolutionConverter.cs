using System.Text;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// 9 bytes: cross-feed resolution (4), feed resolution (4) and the unit (1: 3 dpi, 4 dpcm).
/// </summary>
public class ResolutionConverter : IValueConverter
{
    public static ResolutionConverter Instance { get; } = new ResolutionConverter();

    public async Task<object?> ReadValueAsync(DecodeContext context, int length)
    {
        if (length != 9)
        {
            throw new InvalidDataException($"Resolution value must be 9 bytes, not {length}");
        }
        var b = await context.ReadBufferAsync(9);
        var unit = Enum.IsDefined(typeof(Resolution.UnitType), (int)b[8]) ? (Resolution.UnitType)b[8] : Resolution.UnitType.UNKNOWN;
        return new Resolution(Int32Converter.Decode(b, 0), Int32Converter.Decode(b, 4), unit);
    }

    public void WriteValue(Stream stream, Encoding encoding, object? value)
    {
        var res = (Resolution)value!;
        Int32Converter.Encode(stream, res.XResolution);
        Int32Converter.Encode(stream, res.YResolution);
        stream.WriteByte((byte)res.Unit);
    }

    public short GetLength(Encoding encoding, object? value) => 9;
}
