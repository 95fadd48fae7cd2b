namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
    /// <summary>
    /// A local printer that prints to a print server (VPSX or Gateway) printer.
    /// </summary>
    public class LocalVpsxPrinterMapping
    {
        public string LocalPrinterName { get; set; }

        /// <summary>
        /// IPP URL of the print server printer.
        /// </summary>
        public string VpsxIppUrl { get; set; }

        /// <summary>
        /// Name of the print server printer: the last segment of <see cref="VpsxIppUrl"/>.
        /// </summary>
        public string Name => VpsxIppUrl?.Substring(VpsxIppUrl.LastIndexOf('/') + 1);

        /// <summary>
        /// Installed and kept up to date by this service.
        /// </summary>
        public bool IsManaged { get; set; }

        /// <summary>
        /// Prints directly to the device rather than through the print server queue.
        /// </summary>
        public bool IsDirect { get; set; }

        /// <summary>
        /// Print policies apply to the printer.
        /// </summary>
        public bool IsPolicy { get; set; }
    }
}
