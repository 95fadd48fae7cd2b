/*
 * Claims SAPGOF input when the decoded text begins with the literal "*MAJOR="; raw bytes are
 * ignored.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class SAPGOFMetaParser : ILanguageTypeParser
{
    public PDLType PDLType => PDLType.SAPGOF;

    public Task<bool> IsMatch(byte[] buffer, string text) => BoolTask.From(text.StartsWith("*MAJOR="));
}
