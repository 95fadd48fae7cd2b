/*
 * Generic ZIP detection, plus a helper other parsers use to spot named parts.
 */
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class ZIPMetaParser : ILanguageTypeParser
{
    public static readonly byte[] MagicNumber = [0x50, 0x4B, 0x03, 0x04];

    public PDLType PDLType => PDLType.ZIP;

    /// <summary>
    /// Returns false for buffers XPSMetaParser accepts; XLSX buffers are not excluded.
    /// </summary>
    public async Task<bool> IsMatch(byte[] buffer, string text) => buffer.StartsWith(MagicNumber) && !(await new XPSMetaParser().IsMatch(buffer, text));

    public static bool IsZipFileWithPart(byte[] buffer, params string[] paths)
    {
        if (!buffer.StartsWith(MagicNumber))
        {
            return false;
        }

        // Names are matched as plain substrings anywhere in the buffer, not read from ZIP headers.
        var ascii = Encoding.ASCII.GetString(buffer);
        return paths.Any(str => ascii.Contains(str));
    }
}
