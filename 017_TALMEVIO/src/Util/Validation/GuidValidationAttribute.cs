/*
 * Accepts null, Guid values, and strings that are empty or pass GuidValidation.IsValid; every
 * other type fails validation.
 */
using System;
using System.ComponentModel.DataAnnotations;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Util.Validation
{
    public class GuidValidationAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            if (value is null or Guid)
            {
                return true;
            }

            // Numbers and other non-string objects fail here.
            if (value is not string guidString)
            {
                return false;
            }

            return string.IsNullOrEmpty(guidString) || GuidValidation.IsValid(guidString);
        }
    }
}
