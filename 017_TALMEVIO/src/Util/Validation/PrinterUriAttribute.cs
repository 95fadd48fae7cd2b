/*
 * Accepts null, empty and non-string values, which UriValidation.IsValidPrinterUri would reject,
 * and checks other strings as printer URIs.
 */
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.Util.Validation
{
    public class PrinterUriAttribute : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            var printerUri = value as string;

            if (string.IsNullOrEmpty(printerUri))
            {
                return true;
            }

            return UriValidation.IsValidPrinterUri(printerUri);
        }
    }
}
