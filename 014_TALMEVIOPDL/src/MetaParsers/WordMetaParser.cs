/*
 * Tags input as Word when the raw buffer opens with the eight-byte BIFF_Introducer; the text is
 * ignored.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class WordMetaParser : ILanguageTypeParser
{
    public static readonly byte[] BIFF_Introducer = [0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1];

    public PDLType PDLType => PDLType.Word;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
        return BoolTask.From(buffer.StartsWith(BIFF_Introducer));
    }
}
