using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer.VSPA
{
    /// <summary>
    /// Reports a session; the reply is the list of printers mapped for it.
    /// </summary>
    public class VspaAddSessionRequest
    {
        /// <summary>
        /// Name of the terminal (client machine)
        /// </summary>
        public string Terminal { get; set; }

        /// <summary>
        /// IP address of the terminal
        /// </summary>
        public string IpAddress { get; set; }

        /// <summary>
        /// Groups of the user
        /// </summary>
        public List<string> UserGroups { get; set; }

        /// <summary>
        /// Whether the user's default printer roams with the user
        /// </summary>
        public bool RoamingDefaultPrinter { get; set; }
    }
}
