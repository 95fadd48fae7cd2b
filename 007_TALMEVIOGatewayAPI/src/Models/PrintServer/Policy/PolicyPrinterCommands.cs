using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// Printer commands as the gateway route returns them: escape sequences, the duplex, monochrome and economy command lists, and the PJL blacklist.
    /// </summary>
    public class PolicyPrinterCommands
    {
        public List<PolicyEscapeSequence> EscapeSequences { get; set; }
        public PolicyCommandList DuplexCommands { get; set; }
        public PolicyCommandList MonochromeCommands { get; set; }
        public PolicyCommandList EconomyCommands { get; set; }
        public PolicyConditionGroup PJLBlackList { get; set; }
    }
}
