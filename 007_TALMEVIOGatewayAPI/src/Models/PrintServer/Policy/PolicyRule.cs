using System.Collections.Generic;

namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// A policy rule, with its conditions, condition logic and actions.
    /// </summary>
    public class PolicyRule
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool Active { get; set; }
        public string ConditionLogic { get; set; }
        public List<PolicyCondition> Conditions { get; set; }
        public PolicyActions Actions { get; set; }
    }
}
