/*
 * Matches a ZIP buffer that contains the word/document.xml part, leaving the archive check to
 * ZIPMetaParser.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class DOCXMetaParser : ILanguageTypeParser
  {
    public PDLType PDLType => PDLType.DOCX;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      return BoolTask.From(ZIPMetaParser.IsZipFileWithPart(buffer, "word/document.xml"));
    }
  }
}
