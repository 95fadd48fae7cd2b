/*
 * Validation attribute that passes null, non-string and empty values and checks other strings with
 * FileNameValidation.
 */
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation;

public class FileNameAttribute : ValidationAttribute
{
    public override bool IsValid(object? value)
    {
        if (value is not string s || string.IsNullOrEmpty(s))
        {
            return true;
        }

        return FileNameValidation.IsValid(s);
    }
}
