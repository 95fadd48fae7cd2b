using System.Text;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// RFC 2579 DateAndTime, 11 bytes: year (2), month, day, hour, minutes, seconds, deci-seconds,
/// direction from UTC ('+' or '-'), hours and minutes from UTC.
/// </summary>
public class DateTimeConverter : IValueConverter
{
    public static DateTimeConverter Instance { get; } = new DateTimeConverter();

    public async Task<object?> ReadValueAsync(DecodeContext context, int length)
    {
        if (length != 11)
        {
            throw new InvalidDataException($"DateTime value must be 11 bytes, not {length}");
        }
        var b = await context.ReadBufferAsync(11);
        var offset = new TimeSpan(b[9], b[10], 0);
        return new DateTimeOffset(Int16Converter.Decode(b, 0), b[2], b[3], b[4], b[5], b[6], b[7] * 100,
            b[8] == (byte)'-' ? -offset : offset);
    }

    public void WriteValue(Stream stream, Encoding encoding, object? value)
    {
        var dto = value is DateTime dt ? new DateTimeOffset(dt) : (DateTimeOffset)value!;
        var offset = dto.Offset.Duration();
        var b = new byte[11];
        Int16Converter.Encode(b, 0, (short)dto.Year);
        b[2] = (byte)dto.Month;
        b[3] = (byte)dto.Day;
        b[4] = (byte)dto.Hour;
        b[5] = (byte)dto.Minute;
        b[6] = (byte)dto.Second;
        b[7] = (byte)(dto.Millisecond / 100);
        b[8] = (byte)(dto.Offset < TimeSpan.Zero ? '-' : '+');
        b[9] = (byte)offset.Hours;
        b[10] = (byte)offset.Minutes;
        stream.Write(b);
    }

    public short GetLength(Encoding encoding, object? value) => 11;
}
