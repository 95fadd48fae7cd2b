/*
 * Validation attribute that accepts null, non-strings and empty strings, and checks other strings
 * as DNS domain names.
 */
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation;

public class DnsDomainNameAttribute : ValidationAttribute
{
    public override bool IsValid(object? value)
    {
        if (value is not string stringValue || string.IsNullOrEmpty(stringValue))
        {
            return true;
        }

        return DnsDomainNameValidation.IsValid(stringValue);
    }
}
