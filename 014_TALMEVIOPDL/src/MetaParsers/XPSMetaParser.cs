/*
 * Flags a ZIP buffer as XPS when either FixedDocumentSequence.fdseq or FixedDocSeq.fdseq appears
 * in it.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class XPSMetaParser : ILanguageTypeParser
{
    public PDLType PDLType => PDLType.XPS;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
        return BoolTask.From(ZIPMetaParser.IsZipFileWithPart(buffer, "FixedDocumentSequence.fdseq", "FixedDocSeq.fdseq"));
    }
}
