/*
 * Matches when the raw buffer begins with the three-byte Prefix; the decoded text is not examined.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class EpsonEscPMetaParser : ILanguageTypeParser
  {
    public readonly static byte[] Prefix = new byte[] { 0x1B, 0x40, 0x1B };

    public PDLType PDLType => PDLType.ESCP;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      return BoolTask.From(buffer.StartsWith(Prefix));
    }
  }
}
