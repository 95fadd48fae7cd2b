/*
 * Internal results of changing the Windows default printer name; success is the last member, with
 * value 3.
 */
namespace TALMEVIO.PersonalPrint.Service.Services.Print.Windows
{
    internal enum WindowsDefaultPrinterNameChangeResultType
    {
        DefaultPrinterIsNotAnOldBaseName,
        NoNewBaseNameAvailable,
        FailedToChangeDefaultPrinter,
        SuccessfullyChangedDefaultPrinter
    }
}
