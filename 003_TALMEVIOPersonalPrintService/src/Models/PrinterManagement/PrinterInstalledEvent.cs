using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
    /// <summary>
    /// A managed printer was installed or uninstalled.
    /// </summary>
    public class PrinterInstalledEvent : EventArgs
    {
        public string VpsxIppUrl { get; set; }

        public ManagedPrinter? Printer { get; set; }
    }
}
