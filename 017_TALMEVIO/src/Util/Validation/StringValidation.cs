/*
 * Wraps Regex.Match with rules for empty input: IsPatternPresent returns false for null or empty
 * input, so IsPatternNotPresent returns true there, while the IsEmptyOr variants return true for
 * empty input before testing the pattern.
 */
using System.Text.RegularExpressions;

namespace TALMEVIO.Util.Validation
{
    public static class StringValidation
    {
        public static bool IsPatternPresent(string input, string pattern)
        {
            if (string.IsNullOrEmpty(input))
            {
                return false;
            }

            // The pattern may match anywhere, so "[^a-z]" is present in "ab1".
            return Regex.Match(input, pattern).Success;
        }

        public static bool IsPatternNotPresent(string input, string pattern)
        {
            return !IsPatternPresent(input, pattern);
        }

        public static bool IsEmptyOrPatternPresent(string input, string pattern)
        {
            if (string.IsNullOrEmpty(input))
            {
                return true;
            }

            return IsPatternPresent(input, pattern);
        }

        public static bool IsEmptyOrPatternNotPresent(string input, string pattern)
        {
            if (string.IsNullOrEmpty(input))
            {
                return true;
            }

            return IsPatternNotPresent(input, pattern);
        }
    }
}
