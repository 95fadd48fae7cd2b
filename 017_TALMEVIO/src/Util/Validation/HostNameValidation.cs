using System.Linq;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Util.Validation
{
    public static class HostNameValidation
    {
        public static bool IsValid(string hostname)
        {
            // An empty name counts as valid, so the attribute and direct callers agree on optional
            // fields.
            if (string.IsNullOrEmpty(hostname))
            {
                return true;
            }

            // Check if the hostname contains only alphanumeric characters, hyphens, underscores, and periods
            if (hostname.Any(c => !char.IsDigit(c) && !char.IsLetter(c) && c != '-' && c != '.' && c != '_'))
            {
                return false;
            }

            // Check that first character is a letter or a digit and that it doesn't end with - or .
            if (!char.IsLetter(hostname[0]) && !char.IsDigit(hostname[0]))
            {
                return false;
            }

            // The first-character check leaves only these endings to reject: "host-" and "host."
            // fail, while "host_" passes.
            if (hostname.EndsWith(".") || hostname.EndsWith("-"))
            {
                return false;
            }

            return true;
        }
    }
}
