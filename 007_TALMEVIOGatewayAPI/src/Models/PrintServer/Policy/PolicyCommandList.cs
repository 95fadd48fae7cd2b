using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// Commands, one list per printer language.
    /// </summary>
    public class PolicyCommandList
    {
        public List<PolicyPCLCommand> PCL { get; set; }
        public List<PolicyPCL6Command> PCL6 { get; set; }
        public List<PolicyPJLCommand> PJL { get; set; }
        public List<PolicyPostScriptCommand> PostScript { get; set; }
    }
}
