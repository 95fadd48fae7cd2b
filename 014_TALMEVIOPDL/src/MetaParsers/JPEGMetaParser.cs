/*
 * Matches buffers that begin with the three-byte Prefix and whose fourth byte lies from 0xE0
 * through 0xEE inclusive.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class JPEGMetaParser : ILanguageTypeParser
  {
    public readonly static byte[] Prefix = new byte[] { 0xFF, 0xD8, 0xFF };

    public PDLType PDLType => PDLType.JPEG;

    /// <summary>
    /// The Length &gt; 3 test precedes buffer[3], so a buffer of exactly three matching bytes
    /// returns false.
    /// </summary>
    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      // https://www.media.mit.edu/pia/Research/deepview/exif.html
      return BoolTask.From(
        buffer.StartsWith(Prefix)
        && (buffer.Length > 3)
        && (buffer[3] >= 0xE0)
        && (buffer[3] <= 0xEE));
    }
  }
}
