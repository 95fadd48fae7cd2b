/*
 * Matches when the raw buffer starts with the four-byte Prefix; no later signature bytes or chunks
 * are checked.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class PNGMetaParser : ILanguageTypeParser
  {
    public readonly static byte[] Prefix = new byte[] { 0x89, 0x50, 0x4E, 0x47 };

    public PDLType PDLType => PDLType.PNG;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      return BoolTask.From(buffer.StartsWith(Prefix));
    }
  }
}
