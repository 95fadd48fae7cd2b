using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer.VSPA
{
    /// <summary>
    /// A printer mapped for a session, with the mappings it comes from.
    /// </summary>
    public class VspaSessionPrinter
    {
        /// <summary>
        /// Name of the printer
        /// </summary>
        public string PrinterName { get; set; }

        /// <summary>
        /// Print server of the printer
        /// </summary>
        public string Server { get; set; }

        /// <summary>
        /// URL of the printer
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Whether this is the default printer
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// The mappings (user, terminal, group...) the printer comes from
        /// </summary>
        public List<VspaSessionPrinterSource> Sources { get; set; } = new List<VspaSessionPrinterSource>();
    }
}
