using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Services.Print
{
    public static class ManagedPrinterExtensions
    {
        /// <summary>
        /// The VPSX IPP URL the managed printer prints to.
        /// </summary>
        public static string GetVpsxPhysicalPrintAddress(this ManagedPrinter printer) => printer.VpsxIppUrl;
    }
}
