using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class PrescribeMetaParser : ILanguageTypeParser
  {
    public PDLType PDLType => PDLType.PRE;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      // The whole text is searched, but a match counts only when !R! starts within the first 10
      // characters.
      int index = text.IndexOf("!R!");

  	  // NOTE: Prescribe header must end with !R! in first 10 characters.
      // This is a fast way of checking without temporary buffer/regex
      return BoolTask.From((index != -1) && (index < 10));
    }
  }
}
