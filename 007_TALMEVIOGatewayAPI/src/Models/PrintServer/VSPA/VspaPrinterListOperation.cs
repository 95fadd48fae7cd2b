using System.Linq;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Models.PrintServer.VSPA
{
    /// <summary>
    /// Specifies possible printer list performed on a user's printer list.
    /// </summary>
    public enum VspaDesktopPrinterListOperation
    {
        /// <summary>
        /// Add printer to the user's default printer list.
        /// </summary>
        Add = 0,

        /// <summary>
        /// Remoes a printer from the user's default printer list.
        /// </summary>
        Delete = 1
    }

    /// <summary>
    /// Specifies possible printer list operations to be performed for a station.
    /// </summary>
    public enum VspaPrinterListOperation
    {
        /// <summary>
        /// Add a printer to the user's printer list.
        /// </summary>
        Add = 0,

        /// <summary>
        /// Delete the printer from the user's printer list.
        /// </summary>
        Delete = 1
    }
}
