/*
 * Matches XES when "=UDK=" occurs anywhere in the decoded text, not just at its start.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class XESMetaParser : ILanguageTypeParser
{
    public PDLType PDLType => PDLType.XES;

    public Task<bool> IsMatch(byte[] buffer, string text) => BoolTask.From(text.Contains("=UDK="));
}
