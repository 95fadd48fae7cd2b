/*
 * Matches decoded text beginning with {\rtf; the raw buffer is not examined.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class RTFMetaParser : ILanguageTypeParser
  {
    public PDLType PDLType => PDLType.RTF;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      return BoolTask.From(
        text.StartsWith("{\\rtf"));
    }
  }
}
