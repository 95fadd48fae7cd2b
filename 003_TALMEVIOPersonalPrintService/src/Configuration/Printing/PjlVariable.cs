/*
 * Extracts a named value from PJL text with a configured regular expression, falling back to
 * DefaultValue. Init must run first. It compiles the pattern case-insensitively in multiline mode
 * and sets IsRegexValid only when the pattern has exactly one capture group. TryToExtract returns
 * DefaultValue while IsRegexValid is false or the PJL is empty. Otherwise it returns group 1 of
 * the first match, or DefaultValue when nothing matches.
 */
using System.Xml.Serialization;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class PjlVariable
{
    public string? Name { get; set; }
    public string? ExtractRegex { get; set; }
    public string? DefaultValue { get; set; }

    /// <summary>
    /// Set only by Init; TryToExtract dereferences it only when IsRegexValid is true.
    /// </summary>
    private System.Text.RegularExpressions.Regex? _regex;

    public bool IsRegexValid { get; set; }

    public void Init(ILogger logger)
    {
        try
        {
            _regex = new System.Text.RegularExpressions.Regex(ExtractRegex!,
                System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.Multiline);
            // GetGroupNumbers includes group 0 for the whole match, so 2 means exactly one capture
            // group. "NAME=(.*)" passes, while a pattern with no group gives 1 and one with two
            // groups gives 3.
            IsRegexValid = _regex.GetGroupNumbers().Length == 2;

            if (!IsRegexValid)
            {
                logger.WithProperty("extractRegex", ExtractRegex)
                    .LogError("Invalid PJL extract regex, must specify exactly one capture group");
            }
        }
        catch (Exception e)
        {
            // A null or malformed pattern throws from the Regex constructor and lands here,
            // leaving the variable returning its default.
            IsRegexValid = false;
            logger.WithProperty("extractRegex", ExtractRegex).LogError(e, "Invalid PJL extract regex");
        }
    }

    public string TryToExtract(ILogger logger, string pjl)
    {
        var extractValue = DefaultValue;
        // DefaultValue is returned as it is, null included.
        if (!IsRegexValid || string.IsNullOrEmpty(pjl))
        {
            return extractValue!;
        }

        var matches = _regex!.Matches(pjl);

        using (logger.WithProperty("name", Name!)
                   .WithProperty("extractRegex", ExtractRegex!).WithProperty("matches", matches.Count).BeginScope())
        {
            if (matches.Count == 0)
            {
                logger.LogDebug("No matches found for PJL variable");
            }
            else
            {
                logger.LogDebug("Match found for PJL variable");
                if (matches.Count > 1)
                {
                    logger.LogWarning("Only the first PJL variable match will be used");
                }

                // Only the first match is used. A capture group that did not take part in the
                // match yields an empty string, not DefaultValue.
                extractValue = matches[0].Groups[1].Value;
            }

            return extractValue!;
        }
    }
}
