using System.Text;

namespace TALMEVIO.IPP.ValueConverters;

/// <summary>
/// textWithLanguage and nameWithLanguage: a 2-byte language length, the language, a 2-byte text
/// length and the text.
/// </summary>
public class TextWithLanguageConverter : IValueConverter
{
    public static TextWithLanguageConverter Instance { get; } = new TextWithLanguageConverter();

    private static TextWithLanguage ToTwl(object? value) => value as TextWithLanguage ?? new TextWithLanguage(value?.ToString() ?? string.Empty, string.Empty);

    public async Task<object?> ReadValueAsync(DecodeContext context, int length)
    {
        var langLen = await context.ReadShortAsync();
        var lang = await context.ReadStringAsync(langLen);
        var textLen = await context.ReadShortAsync();
        if (4 + langLen + textLen != length)
        {
            throw new InvalidDataException($"Text with language has inner lengths {langLen} and {textLen} that do not match value length {length}");
        }
        return new TextWithLanguage(await context.ReadStringAsync(textLen), lang);
    }

    public void WriteValue(Stream stream, Encoding encoding, object? value)
    {
        var twl = ToTwl(value);
        Int16Converter.Encode(stream, StringConverter.Instance.GetLength(encoding, twl.Language));
        StringConverter.Instance.WriteValue(stream, encoding, twl.Language);
        Int16Converter.Encode(stream, StringConverter.Instance.GetLength(encoding, twl.Text));
        StringConverter.Instance.WriteValue(stream, encoding, twl.Text);
    }

    public short GetLength(Encoding encoding, object? value)
    {
        var twl = ToTwl(value);
        return checked((short)(4 + encoding.GetByteCount(twl.Language) + encoding.GetByteCount(twl.Text)));
    }
}
