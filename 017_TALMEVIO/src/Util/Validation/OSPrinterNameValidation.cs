using System;

namespace TALMEVIO.Util.Validation
{
    public class OSPrinterNameValidation
    {
        public static bool IsValid(string osPrinterName)
        {
            if (string.IsNullOrEmpty(osPrinterName))
            {
                return true;
            }

            // The allowed characters depend on the OS this runs on, not on the OS of the target
            // printer.
            if (OperatingSystem.IsWindows() == true)
            {
                // Check for the absence of invalid Windows characters
                return osPrinterName.IndexOfAny(new char[] { ',', '\\' }) == -1;
            }
            
            // Check for the absence of invalid macOS and Linux characters
            return osPrinterName.IndexOfAny(new char[] { ' ', '\t', '#' }) == -1;
        }
    }
}
