/*
 * Small null-tolerant string helpers, plus a case-sensitive enum parse that falls back to a
 * default.
 */
using System;

namespace TALMEVIO.PersonalPrint.Service.Extensions;

public static class StringExtensions
{
    public static string? TrimAfter(this string str, int maxChars)
    {
        return TrimAfter(str, maxChars, out _);
    }

    public static string? TrimAfter(this string str, int maxChars, out bool wasTrimmed)
    {
        wasTrimmed = false;
        if (str == null) { return null; }

        // A maxChars of zero or less means no limit. For example, abcdef with 3 gives abc and sets
        // wasTrimmed.
        if (maxChars > 0 && str.Length > maxChars)
        {
            wasTrimmed = true;
            return str[..maxChars];
        }

        return str;
    }

    public static string? SubstringAfterLast(this string str, char c)
    {
        if (str == null) { return null; }

        // For a/b/c and '/' the result is c. When the character does not occur, the input is
        // returned; a trailing separator returns an empty string.
        var idx = str.LastIndexOf(c);
        if (idx < 0) { return str; }
        if (idx == str.Length - 1) { return string.Empty; }

        return str[(idx + 1)..];
    }

    public static TEnum ParseEnum<TEnum>(this string str, TEnum defaultVal)
    where TEnum : struct
    {
        if (!Enum.TryParse<TEnum>(str, out var result))
        {
            result = defaultVal;
        }

        return result;
    }
}
