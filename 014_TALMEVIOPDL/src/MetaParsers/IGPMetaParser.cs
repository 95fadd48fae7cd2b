/*
 * Matches text whose first character is ^ or ~, followed by CREATE; and then a character with code
 * 31 or higher.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class IGPMetaParser : ILanguageTypeParser
  {
    public PDLType PDLType => PDLType.IGP;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      // The length test of 9 comes first, so Substring(1, 7) and text[8] stay in range.
      return BoolTask.From(
        text.Length >= 9 &&
        (text[0] == '^' || text[0] == '~') &&
        "CREATE;".Equals(text.Substring(1, 7)) &&
        (text[8] >= 31));
    }
  }
}
