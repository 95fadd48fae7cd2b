namespace TALMEVIO.Util.Validation
{
    public static class NetBiosDomainNameValidation
    {
        private const int MaxCharacterCount = 15;

        /// <summary>
        /// The value is a regex character class, so each symbol in it is escaped for the regex
        /// rather than for the string.
        /// </summary>
        private const string InvalidCharactersPattern = @"[\\\/\:\*\?\""<>|]"; // \ / : * ? " < > |

        /// <summary>
        /// This method does not pass empty input. The attribute filters it out first, and a direct
        /// call with "" fails the length check.
        /// </summary>
        public static bool IsValid(string netBiosDomainName)
        {
            // Check for length constraints (1-15 characters)
            var length = netBiosDomainName.Length;
            // Names are 1 to 15 characters long, so "ABCDEFGHIJKLMNOP" (16) fails.
            if (length < 1 || length > MaxCharacterCount)
            {
                return false;
            }

            // Check for invalid characters
            if (StringValidation.IsPatternPresent(netBiosDomainName, InvalidCharactersPattern) == true)
            {
                return false;
            }

            // Check that the name cannot start with a dot (".")
            if (netBiosDomainName[0] == '.')
            {
                return false;
            }

            return true;
        }
    }
}
