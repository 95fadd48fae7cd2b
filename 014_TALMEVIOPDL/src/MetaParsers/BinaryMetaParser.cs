/*
 * Treats a buffer as binary if any byte equals 1 or 255, stopping at the first such byte; an empty
 * buffer yields false.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class BinaryMetaParser : ILanguageTypeParser
  {
    public PDLType PDLType => PDLType.Binary;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      foreach (byte b in buffer)
      {
        if (b == 1 || b == 255)
        {
          return BoolTask.True;
        }
      }

      return BoolTask.False;
    }
  }
}
