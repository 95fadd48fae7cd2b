using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer.VSPA
{
    /// <summary>
    /// A user's desktop session: the terminal it runs on and the user's groups.
    /// </summary>
    public class VspaSession
    {
        /// <summary>
        /// Name of the user
        /// </summary>
        public string Username { get; set; }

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
        public List<string> UserGroups { get; set; } = new List<string>();
    }
}
