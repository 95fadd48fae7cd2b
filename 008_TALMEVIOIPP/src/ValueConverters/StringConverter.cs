using System.Text;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// Character-string values (text, name, keyword, uri, uriScheme, charset, naturalLanguage,
/// mimeMediaType, memberAttrName) and attribute names: the bytes of the string in the message
/// encoding, without terminator. Text with a language is written as its text only; null as empty.
/// </summary>
public class StringConverter : IValueConverter
{
    public static StringConverter Instance { get; } = new StringConverter();

    private static string ToText(object? value) => value switch
    {
        null => string.Empty,
        TextWithLanguage twl => twl.Text,
        _ => value.ToString() ?? string.Empty,
    };

    public async Task<object?> ReadValueAsync(DecodeContext context, int length) => await context.ReadStringAsync(length);

    public void WriteValue(Stream stream, Encoding encoding, object? value) => stream.Write(encoding.GetBytes(ToText(value)));

    public short GetLength(Encoding encoding, object? value) => checked((short)encoding.GetByteCount(ToText(value)));
}
