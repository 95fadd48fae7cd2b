using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
    /// <summary>
    /// Request to prepare a local printer that printer driver management created for a managed
    /// printer, answered with the managed printer.
    /// </summary>
    public class ManagedPrinterPreInstall
    {
        public string VpsxIppUrl { get; set; }

        public string LocalPrinterName { get; set; }

        /// <summary>
        /// Port of the local pull service the printer prints to.
        /// </summary>
        public int? PullSvcPort { get; set; }

        public ManagedPrinter? Printer { get; set; }

        public PrinterAddErrorType Error { get; set; }

        /// <summary>
        /// No error was reported for the request.
        /// </summary>
        public bool IsSuccessful => Error == PrinterAddErrorType.None;
    }
}
