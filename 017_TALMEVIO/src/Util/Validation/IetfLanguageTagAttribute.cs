/*
 * Accepts null, empty and non-string values, because the as-cast yields null for non-strings, and
 * checks other strings with IetfLanguageTagValidation.
 */
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation
{
    public class IetfLanguageTagAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var ietfLanguageTag = value as string;

            if (string.IsNullOrEmpty(ietfLanguageTag))
            {
                return true;
            }

            return IetfLanguageTagValidation.IsValid(ietfLanguageTag);
        }
    }
}
