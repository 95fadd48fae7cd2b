/*
 * Detects ZPL from the decoded text by start sequences or pairs of command markers found anywhere.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class ZPLMetaParser : ILanguageTypeParser
{
    public PDLType PDLType => PDLType.ZPL;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
        // "\x10" is concatenated separately because \x reads up to four hex digits and would
        // swallow the following 'C'.
        return BoolTask.From(text.StartsWith("^XA^") || text.StartsWith("^XA\n") || text.StartsWith("^XA\r\n") || text.StartsWith("\x10" + "CT~") ||
                (text.Contains("^XA") && text.Contains("^FS")) || (text.Contains("~DB") && text.Contains(".FNT")) ||
                (text.Contains("~DG") && text.Contains(".GRF")) || text.Contains("~DS") && text.Contains(".FNT")
               );
    }
}
