/*
 * Base for validation attributes that accept a string, or a string collection, only when each
 * non-empty entry is one of the choices a subclass supplies. Matching uses Comparer, which
 * defaults to ordinal case-insensitive. Null passes, and any other value type fails with the
 * subclass's message.
 */
using System.ComponentModel.DataAnnotations;
using TALMEVIO.Extensions;

namespace TALMEVIO.Util.Validation;

public abstract class AbstractStringChoiceAttribute : ValidationAttribute
{
    protected StringComparer Comparer { get; set; } = StringComparer.OrdinalIgnoreCase;

    protected abstract IEnumerable<string> GetOptions(ValidationContext context);
    protected abstract string GetErrorMessage();

    protected override ValidationResult IsValid(object? value, ValidationContext validationContext)
    {
        if (value == null)
        {
            return ValidationResult.Success!;
        }

        // Options are read into a list once per validation, so every collection entry is checked
        // against the same list.
        var choices = GetOptions(validationContext).ToList();

        var validValue = value switch
            {
                string s                       => IsValid(s, choices),
                IEnumerable<string> stringList => stringList.All(t => IsValid(t, choices)),
                _                              => false
            };

        return !validValue ? new ValidationResult(GetErrorMessage(), validationContext.GetMemberNames()) : ValidationResult.Success!;
    }

    private bool IsValid(string value, IEnumerable<string> choices)
    {
        // Ignore nulls and default to "Required" attribute for that
        return string.IsNullOrEmpty(value) || choices.Contains(value, Comparer);
    }
}
