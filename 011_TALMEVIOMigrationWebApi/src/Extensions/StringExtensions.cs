/*
 * Null-tolerant string slicing helpers plus a common-suffix search. The substring helpers return
 * null for null input and the whole string when no delimiter is found. GetCommonSuffix compares
 * two strings from their ends, and the sequence overload folds that pairwise result across all
 * strings, stopping as soon as a pair shares nothing.
 */
using System.Collections.Generic;
using System.Linq;

namespace TALMEVIO.Migration.WebApi.Extensions
{
    public static class StringExtensions
    {
        public static string SubstringBeforeFirst(this string str, char c)
        {
            if (str == null)
                return null;

            int index = str.IndexOf(c, 0);

            // Example: "host.domain" with '.' gives "host"; a string starting with c gives an
            // empty string.
            return index == -1 ? str : str.Substring(0, index);
        }

        public static string SubstringBeforeFirst(this string str, params char[] c)
        {
            if (str == null)
                return null;

            int index = str.IndexOfAny(c);

            return index == -1 ? str : str.Substring(0, index);
        }

        public static string SubstringAfterLast(this string str, char c)
        {
            if (str == null)
                return null;

            int index = str.LastIndexOf(c);

            // Example: "a/b/c" with '/' gives "c"; a string ending with c gives an empty string.
            return index == -1 ? str : str.Substring(index + 1);
        }

        public static string SubstringAfterLast(this string str, params char[] c)
        {
            if (str == null)
                return null;

            int index = str.LastIndexOfAny(c);

            return index == -1 ? str : str.Substring(index + 1);
        }

        public static string GetCommonSuffix(this string thisString, string other)
        {
            // A null or empty string on either side means no suffix, reported as null rather than
            // an empty string.
            if (string.IsNullOrEmpty(thisString) || other == null || other.Length == 0)
                return null;

            var shortString = thisString;

            if (shortString.Length > other.Length)
            {
                // Only the tail of the longer string can match, so thisString is cut to other's
                // length; the offset below lines up indexes when other is longer.
                shortString = thisString.Substring(shortString.Length - other.Length);
            }

            var shortStringOffset = other.Length - shortString.Length;

            for (var i = shortString.Length - 1; i >= 0; --i)
            {
                // Example: "print01.corp" and "srv.corp" give shortString "t01.corp", and the
                // first mismatch from the end is '1' against 'v', so ".corp" is returned.
                if (shortString[i] != other[i + shortStringOffset])
                {
                    if (i == shortString.Length - 1)
                        return null;

                    return shortString.Substring(i + 1);
                }
            }

            return shortString.Length == 0 ? null : shortString;
        }

        public static string GetCommonSuffix(this IEnumerable<string> strings)
        {
            if (strings.Count() < 2)
                return null;

            var commonSuffix = strings.First();

            foreach (var other in strings.Skip(1))
            {
                commonSuffix = GetCommonSuffix(commonSuffix, other);
                
                if (commonSuffix == null)
                    return null;
            }

            return commonSuffix.Length == 0 ? null : commonSuffix;
        }
    }
}
