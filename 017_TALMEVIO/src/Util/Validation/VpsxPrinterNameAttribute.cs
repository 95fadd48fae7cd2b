/*
 * Accepts null, empty and non-string values and checks other strings with
 * VpsxPrinterNameValidation's letter, digit, underscore and hyphen rule.
 */
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation
{
    public class VpsxPrinterNameAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var vpsxPrinterName = value as string;

            if (string.IsNullOrEmpty(vpsxPrinterName))
            {
                return true;
            }

            return VpsxPrinterNameValidation.IsValid(vpsxPrinterName);
        }
    }
}
