/*
 * Replaces regex matches with dictionary values. Group 1 gives the token, which a transformer
 * turns into the lookup key; missing keys go to a handler, and optional groups 2 and 3 select a
 * 1-based substring of the value.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TALMEVIO.PersonalPrint.Service.Extensions;

public static class RegexExtensions
{
    public delegate string NoMatchingValueHandler(string token);
    public delegate string TokenTransformer(string token);

    public static string ReplaceTokens(
        this Regex re,
        string input,
        IDictionary<string, string> replacements)
    {
        // In this overload the token is used as the key unchanged, and unknown tokens become empty
        // strings.
        return ReplaceTokens(re, input, replacements, token => token, token => "");
    }

    public static string ReplaceTokens(
        this Regex re,
        string input,
        IDictionary<string, string> replacements,
        TokenTransformer tokenTransformer,
        NoMatchingValueHandler noMatchHandler)
    {
        return re.Replace(input, match =>
        {
            var key = tokenTransformer(match.Groups[1].Value);
            if (!replacements.TryGetValue(key, out var value))
            {
                value = noMatchHandler(key);
            }

            value ??= "";

            // support substring substitution
            if (match.Groups.Count == 4 &&
                int.TryParse(match.Groups[2].Value, out var startIndex) &&
                int.TryParse(match.Groups[3].Value, out var length))
            {
                // for user-friendliness, we'll use 1-based value
                startIndex -= 1;
                // Groups.Count includes group 0, so substrings apply only when the pattern defines
                // exactly three groups. For example, value ABCDEF with start 2 and length 10 gives
                // startIndex 1 and lengthFromStart 5, so the result is BCDEF. A start of 0 or one
                // past the end leaves the value whole.
                if (startIndex >= 0 && startIndex < value.Length)
                {
                    var lengthFromStart = value.Length - startIndex;
                    var substringLength = Math.Min(length, lengthFromStart);
                    value = value.Substring(startIndex, substringLength);
                }
            }

            return value;
        });
    }
}
