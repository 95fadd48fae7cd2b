/*
 * Matches either of two escape-sequence byte prefixes on the raw buffer, or one of four command
 * prefixes at the very start of the decoded text.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class HPGLMetaParser : ILanguageTypeParser
  {
    public readonly static byte[] Prefix0B = new byte[] { 0x1B, 0x45, 0x1B, 0x25, 0x30, 0x42 };
    public readonly static byte[] Prefix1B = new byte[] { 0x1B, 0x25, 0x2D, 0x31, 0x42 };

    public PDLType PDLType => PDLType.HPGL;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      // The text checks are exact prefixes, so leading whitespace defeats them; "BPINPS;" is
      // listed separately because it does not start with "BP;".
      return BoolTask.From(
        buffer.StartsWith(Prefix0B) ||
        buffer.StartsWith(Prefix1B) ||
        text.StartsWith("BP;") ||
        text.StartsWith("IN;") ||
        text.StartsWith("DF;") ||
        text.StartsWith("BPINPS;"));
    }
  }
}
