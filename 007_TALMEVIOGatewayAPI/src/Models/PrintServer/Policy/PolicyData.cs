using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// Policy data as the gateway route returns it: the rule list plus the cost model.
    /// </summary>
    public class PolicyData
    {
        public List<PolicyRule> Policies { get; set; }
        public PolicyCostModel CostModel { get; set; }
    }
}
