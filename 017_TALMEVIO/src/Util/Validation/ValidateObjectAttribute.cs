/*
 * Validates a nested object's own annotated properties and wraps any failures in a
 * CompositeValidationResult named after the outer member, so ValidationResultProcessor can flatten
 * them later.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Util.Validation
{
    public class ValidateObjectAttribute : ValidationAttribute
    {
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (value is null)
            {
                return ValidationResult.Success;
            }

            var failedResults = new List<ValidationResult>();
            // A fresh context points validation at the nested object rather than at its parent.
            var innerValidationContext = new ValidationContext(value, serviceProvider: null, items: null);

            // Passing true checks every property attribute, not only Required ones.
            Validator.TryValidateObject(value, innerValidationContext, failedResults, true);

            if (failedResults.Any())
            {
                var result = new CompositeValidationResult(
                    string.Format(CultureInfo.InvariantCulture, "The field {0} is invalid.", validationContext.DisplayName),
                    new List<string>() { validationContext.DisplayName });
                failedResults.ForEach(result.AddResult);
                return result;
            }

            return ValidationResult.Success;
        }
    }
}
