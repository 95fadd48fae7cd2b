/*
 * Accepts text starting with "<?xml", or starting with '<' and containing "xmlns=" anywhere.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class XMLMetaParser : ILanguageTypeParser
{
    public PDLType PDLType => PDLType.XML;

    public Task<bool> IsMatch(byte[] buffer, string text) => BoolTask.From(text.StartsWith("<?xml") || (text.StartsWith("<") && text.Contains("xmlns=")));
}
