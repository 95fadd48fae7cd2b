/*
 * Matches decoded text that starts, ignoring case, with an html open tag or the HTML5 doctype.
 */
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers
{
  public class HTMLMetaParser : ILanguageTypeParser
  {
    public PDLType PDLType => PDLType.HTML;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
      // The trailing ">" or space in the tag checks rejects longer names such as "<htmlx".
      return BoolTask.From(
        text.StartsWith("<html>", StringComparison.OrdinalIgnoreCase) ||
        text.StartsWith("<html ", StringComparison.OrdinalIgnoreCase) ||
        text.StartsWith("<!DOCTYPE html>", StringComparison.OrdinalIgnoreCase));
    }
  }
}
