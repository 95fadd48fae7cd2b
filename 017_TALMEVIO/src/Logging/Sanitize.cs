using System.Net;
using System.Text.RegularExpressions;

namespace TALMEVIO.Logging;

public class Sanitize
{
    /// <summary>
    /// Ready-made delegate for callers that take a SanitizeFunction instead of calling the method
    /// directly.
    /// </summary>
    public static SanitizeFunction HTML = new SanitizeFunction(SanitizeHtmlForLogging);

    public static string SanitizeHtmlForLogging(string originalText)
    {
        // Line breaks become "<br>" before encoding, so the inserted tags are themselves encoded
        // too, for example "a\nb" gives "a&lt;br&gt;b". A null input makes Regex.Replace throw.
        return WebUtility.HtmlEncode(Regex.Replace(originalText, @"\r\n?|\n|\u000A|\u000B|\u000C|\u000D|\u0085|\u2028|\u2029", "<br>"));
    }

    public delegate string SanitizeFunction(string original);
}
