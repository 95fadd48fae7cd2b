/*
 * Matches decoded text that begins with %PDF; the raw buffer is not examined.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class PDFMetaParser : ILanguageTypeParser
  {
    public PDLType PDLType => PDLType.PDF;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      return BoolTask.From(text.StartsWith("%PDF"));
    }
  }
}
