namespace TALMEVIO.Gateway.API.Models.PrintServer.VSPA
{
    /// <summary>
    /// A printer on the desktop printer list of a user or terminal.
    /// </summary>
    public class VspaDesktopPrinter
    {
        /// <summary>
        /// List type, "user" or "terminal"
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The user or terminal the list belongs to
        /// </summary>
        public string Item { get; set; }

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
