/*
 * Accepts null, empty and non-string values and hands other strings to OSPrinterNameValidation,
 * whose forbidden characters depend on the running operating system.
 */
using System.ComponentModel.DataAnnotations;
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Util.Validation
{
    public class OSPrinterNameAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var osPrinterName = value as string;

            if (string.IsNullOrEmpty(osPrinterName))
            {
                return true;
            }

            return OSPrinterNameValidation.IsValid(osPrinterName);
        }
    }
}
