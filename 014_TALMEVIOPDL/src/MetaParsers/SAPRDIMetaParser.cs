/*
 * Recognises SAPRDI text by a fixed layout: 'H', then six digits, then "PRINTER " or "TELEFAX " at
 * index 37.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class SAPRDIMetaParser : ILanguageTypeParser
{
    public PDLType PDLType => PDLType.SAPRDI;

    /// <summary>
    /// A length above 45 keeps Substring(37, 8), which reads indices 37 to 44, in range.
    /// </summary>
    public Task<bool> IsMatch(byte[] buffer, string text) =>
        BoolTask.From(text.Length > 45 && text[0] == 'H' &&
         char.IsDigit(text, 1) && char.IsDigit(text, 2) && char.IsDigit(text, 3) && char.IsDigit(text, 4) && char.IsDigit(text, 5) &&
         char.IsDigit(text, 6) && ("PRINTER ".Equals(text.Substring(37, 8)) || "TELEFAX ".Equals(text.Substring(37, 8))));
}
