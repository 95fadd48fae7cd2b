using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
    /// <summary>
    /// Request to install (or uninstall) a managed printer, answered with its outcome.
    /// </summary>
    public class ManagedPrinterInstall
    {
        /// <summary>
        /// IPP URL of the printer on the print server (VPSX or Gateway).
        /// </summary>
        public string VpsxIppUrl { get; set; }

        public ManagedPrinter? Printer { get; set; }

        public ManagedDriver? Driver { get; set; }

        /// <summary>
        /// DOMAIN\user who asked for the printer.
        /// </summary>
        public string? Requestor { get; set; }

        public string? RequestorUpn { get; set; }

        public string? RequestorPrimaryGroup { get; set; }

        public bool IsAdministrator { get; set; }

        /// <summary>
        /// Install without registering the printer with the print server.
        /// </summary>
        public bool DoNotRegister { get; set; }

        public bool MakeSystemDefault { get; set; }

        public PrinterAddErrorType Error { get; set; }

        public string? ErrorMessage { get; set; }

        /// <summary>
        /// No error was reported for the request.
        /// </summary>
        public bool IsSuccessful => Error == PrinterAddErrorType.None;
    }
}
