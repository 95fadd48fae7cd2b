/*
 * Allows only ASCII letters, digits, underscore and hyphen, so Printer_1 passes and Printer 1
 * fails; empty names pass.
 */
using TALMEVIO.Util.Validation;

namespace TALMEVIO.Util.Validation
{
    public static class VpsxPrinterNameValidation
    {
        private const string InvalidCharactersPattern = @"[^a-zA-Z0-9_-]";

        public static bool IsValid(string vpsxPrinterName)
        {
            return StringValidation.IsEmptyOrPatternNotPresent(vpsxPrinterName, InvalidCharactersPattern);
        }
    }
}
