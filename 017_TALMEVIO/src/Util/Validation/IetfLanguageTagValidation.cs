/*
 * Checks tag shape: a first part of 1-8 letters, then hyphen-separated parts of 1-8 letters or
 * digits, so en-US passes and empty input passes.
 */
using System.Text.RegularExpressions;

namespace TALMEVIO.Util.Validation
{
    public static class IetfLanguageTagValidation
    {
        public static bool IsValid(string input)
        {
            var ietfLanguageTagPattern = "^[a-zA-Z]{1,8}(?:-[a-zA-Z0-9]{1,8})*$";

            return string.IsNullOrEmpty(input) || new Regex(ietfLanguageTagPattern).IsMatch(input);
        }
    }
}
