/*
 * Detects SAPWIN input from a fixed byte prefix at the buffer start, in single-byte or two-byte
 * form.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class SAPWINMetaParser : ILanguageTypeParser
{
    public static readonly byte[] AsciiPrefix = [0x1b, 0x25, 0x53, 0x41, 0x50, 0x57, 0x49, 0x4E, 0x25];
    /// <summary>
    /// UnicodePrefix is AsciiPrefix with a zero byte after each byte, so both widths of the same
    /// header are accepted.
    /// </summary>
    public static readonly byte[] UnicodePrefix = [0x1b, 0x00, 0x25, 0x00, 0x53, 0x00, 0x41, 0x00, 0x50, 0x00, 0x57, 0x00, 0x49, 0x00, 0x4E, 0x00, 0x25, 0x00];

    public PDLType PDLType => PDLType.SAPWIN;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
        return BoolTask.From(buffer.StartsWith(AsciiPrefix) || buffer.StartsWith(UnicodePrefix));
    }
}
