/*
 * Validation attribute that passes null, non-string and empty values, and hands any other string
 * to Base64Validation with the variant and padding choice fixed at construction.
 */
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation;

public class Base64Attribute : ValidationAttribute
{
    private readonly Base64Variant _base64Variant;
    private readonly bool _allowNonPadded;

    public Base64Attribute(Base64Variant variant       = Base64Variant.Base64,
                           bool          allowNonPadded = false)
    {
        _base64Variant = variant;
        _allowNonPadded = allowNonPadded;
    }
    
    public override bool IsValid(object? valueObject)
    {
        if (valueObject is not string value || string.IsNullOrEmpty(value))
        {
            return true;
        }

        return Base64Validation.IsValid(value, _base64Variant, _allowNonPadded);
    }
}
