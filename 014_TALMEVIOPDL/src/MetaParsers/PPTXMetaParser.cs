/*
 * Matches a ZIP buffer that contains the ppt/presentation.xml part, leaving the archive check to
 * ZIPMetaParser.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class PPTXMetaParser : ILanguageTypeParser
  {
    public PDLType PDLType => PDLType.PPTX;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      return BoolTask.From(ZIPMetaParser.IsZipFileWithPart(buffer, "ppt/presentation.xml"));
    }
  }
}
