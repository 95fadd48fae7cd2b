/*
 * Passes string values to HostNameValidation; null, empty and non-string values are accepted,
 * since the as-cast turns non-strings into null.
 */
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation
{
    public class HostNameAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var hostname = value as string;

            if (string.IsNullOrEmpty(hostname))
            {
                return true;
            }

            return HostNameValidation.IsValid(hostname);
        }
    }
}
