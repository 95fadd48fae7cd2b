namespace TALMEVIO.Gateway.API.Models.PrintServer.VSPA
{
    /// <summary>
    /// A printer in a desktop printer list update.
    /// </summary>
    public class VspaPrinterRequest
    {
        /// <summary>
        /// Print server of the printer
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// Name of the printer
        /// </summary>
        public string PrinterName { get; set; }

        /// <summary>
        /// Whether this is the default printer
        /// </summary>
        public bool IsDefault { get; set; }
    }
}
