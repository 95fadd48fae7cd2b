using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer.VSPA
{
    /// <summary>
    /// Adds printers to or deletes printers from the desktop printer list of a user or terminal.
    /// </summary>
    public class VspaDesktopPrinterListUpdate
    {
        /// <summary>
        /// Add or delete
        /// </summary>
        public VspaDesktopPrinterListOperation Operation { get; set; }

        /// <summary>
        /// List type, "user" or "terminal"
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The user or terminal the list belongs to
        /// </summary>
        public string Item { get; set; }

        /// <summary>
        /// The printers to add or delete
        /// </summary>
        public List<VspaPrinterRequest> Printers { get; set; } = new List<VspaPrinterRequest>();
    }
}
