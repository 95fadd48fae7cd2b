/*
 * Accepts null, empty and non-string values and checks other strings with
 * NetBiosDomainNameValidation, whose length check would otherwise reject an empty name.
 */
using System.ComponentModel.DataAnnotations;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Util.Validation
{
    public class NetBiosDomainNameAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var netBiosDomainName = value as string;

            if (string.IsNullOrEmpty(netBiosDomainName))
            {
                return true;
            }

            return NetBiosDomainNameValidation.IsValid(netBiosDomainName);
        }
    }
}
