/*
 * Reports a match when byte 0x5A is followed three bytes later by 0xD3, either at offsets 0 and 3
 * or shifted two bytes to offsets 2 and 5.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class AFPDSMetaParser : ILanguageTypeParser
  {
    public PDLType PDLType => PDLType.AFPDS;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      // Each length check runs before its indexes are read, so a 4- or 5-byte buffer can only
      // match the first form.
      return BoolTask.From(
        ((buffer.Length >= 4) &&
          (buffer[0] == 0x5A) &&
          (buffer[3] == 0xD3)) ||
        ((buffer.Length >= 6) &&
          (buffer[2] == 0x5A) &&
          (buffer[5] == 0xD3)));
    }
  }
}
