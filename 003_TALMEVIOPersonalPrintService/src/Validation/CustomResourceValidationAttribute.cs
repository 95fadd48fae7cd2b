/*
 * Base for validation attributes whose error message is looked up by resource name in the
 * Localization resource class.
 */
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.PersonalPrint.Service.Validation
{
    public abstract class CustomResourceValidationAttribute : ValidationAttribute
    {
        public CustomResourceValidationAttribute(string errorMessageResourceName)
        {
            ErrorMessageResourceType = typeof(Resources.Localization);
            ErrorMessageResourceName = errorMessageResourceName;
        }
    }
}
