/*
 * Treats a ZIP buffer as XLSX when the part name "xl/workbook.xml" appears in its bytes.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class XLSXMetaParser : ILanguageTypeParser
{
    public PDLType PDLType => PDLType.XLSX;

    public Task<bool> IsMatch(byte[] buffer, string text) => BoolTask.From(ZIPMetaParser.IsZipFileWithPart(buffer, "xl/workbook.xml"));
}
